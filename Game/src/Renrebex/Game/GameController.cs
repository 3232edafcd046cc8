/*
 * Scene controller for the game screen: it opens the settings scene and the native news view and,
 * when SceneController reports a manual news image, loads that file into every news RawImage and
 * shows the news buttons, hiding them again when no texture comes back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Renrebex.Game
{
    public class GameController : SceneController
    {
        [SerializeField]
        public List<RawImage> NewsImages;

        public GameObject[] newsButtonObject;

        public void OpenSettings()
        {
            SceneManager.LoadScene("Settings");
        }

        public void OpenNews()
        {
            Main.NativeInterface.News.Show();
        }

        protected override void OnManualNewsReady(string imagePath)
        {
            base.OnManualNewsReady(imagePath);

            // Buttons are turned on before loading, and turned off again inside the loop if the
            // texture is missing.
            for (int i = 0; i < newsButtonObject.Length; i++)
            {
                newsButtonObject[i].SetActive(true);
            }

            Texture2D texture = LoadTexture(imagePath);
            foreach (var newsImage in NewsImages)
            {
                if (!texture)
                {
                    Debug.Log(">>> NO TEXTURE for news button");
                    for (int i = 0; i < newsButtonObject.Length; i++)
                    {
                        newsButtonObject[i].SetActive(false);
                    }
                    break;
                }
                newsImage.texture = texture;
            }
            Debug.Log("Loaded image from: " + imagePath + ", texture: " + texture);
        }
        /// <summary>
        /// Returns null when the file is missing or LoadImage cannot decode it; the 2x2 size is
        /// only a starting size.
        /// </summary>
        private static Texture2D LoadTexture(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                Debug.Log("Image doesn't exist: " + filePath);
                return null;
            }

            Debug.Log("Loading image from: " + filePath);
            var fileData = System.IO.File.ReadAllBytes(filePath);
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(fileData)) return null; //..this will auto-resize the texture dimensions.
            return tex;
        }
    }
}
