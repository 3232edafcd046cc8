/*
 * Creates the shared native interface on Awake, parents it under this object and keeps this object
 * across scene loads.
 */
using Renrebex.Sdk;
using UnityEngine;

namespace Renrebex.Game {

    public class Main : MonoBehaviour {

        /// <summary>
        /// Static so code anywhere, such as GameUserData, reaches it through Main; it stays null
        /// until Awake runs.
        /// </summary>
        public static NativeInterface NativeInterface { get; private set; }
        private void Awake() {
            Debug.Log("MainController Awake");
            NativeInterface = NativeInterface.Create();
            NativeInterface.transform.parent = transform;
            DontDestroyOnLoad(this);
        }
    }
}
