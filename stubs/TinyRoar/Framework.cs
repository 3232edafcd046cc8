// Stand-in for the TinyRoar framework (TinyRoar.Framework): singletons, the game's UI layers,
// sound, gameplay status, timers and random numbers, with the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum Layer { None, Main, Ingame, Pause, GameOver, SecondChance, DoubleCoins, NoMoney, GumballAd }
public enum UIAction { Show, Hide, Toggle }
public enum GameplayStatus { Menu, Game }

namespace TinyRoar.Framework
{
    /// <summary>The scene's T, found even while inactive, or a new object holding one.</summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;
        public static T Instance
        {
            get
            {
                if (!instance) instance = Engine.FindAll<T>().FirstOrDefault() ?? new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }

    public class Singleton<T> where T : class, new()
    {
        static T instance;
        static Singleton() { Engine.Resetting += () => instance = null; }
        public static T Instance { get { return instance ?? (instance = new T()); } }
    }

    public class Events : Singleton<Events>
    {
        public GameplayStatus GameplayStatus { get; set; }
    }

    public struct Vector2i
    {
        public int x, y;
    }

    public static class Print
    {
        public static void Log(object message) { Debug.Log(message); }
    }

    public class RandomGenerator : Singleton<RandomGenerator>
    {
        readonly System.Random random = new System.Random();
        /// <summary>max is excluded.</summary>
        public int Next(int min, int max) { return random.Next(min, max); }
        public float NextFloat(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    /// <summary>Runs actions after a delay in unscaled seconds, ticked by the frame loop.</summary>
    public class Timer : Singleton<Timer>
    {
        readonly Dictionary<int, (float left, Action action)> entries = new Dictionary<int, (float, Action)>();
        int nextId;

        public Timer() { Engine.Tick += Tick; }

        public int Add(float seconds, Action action)
        {
            entries[++nextId] = (seconds, action);
            return nextId;
        }

        public void Stop(int id) { entries.Remove(id); }

        void Tick(float dt)
        {
            foreach (int id in entries.Keys.ToList())
            {
                if (!entries.TryGetValue(id, out var e)) continue;
                if (e.left - dt > 0) { entries[id] = (e.left - dt, e.action); continue; }
                entries.Remove(id);
                e.action();
            }
        }
    }

    public abstract class View : MonoBehaviour
    {
        public abstract void onShow();
        public abstract void onHide();
        public abstract void onRefresh();
    }

    /// <summary>Marks the object that stands for one of the game's UI layers.</summary>
    public class LayerConfig : MonoBehaviour
    {
        public Layer Layer;
    }

    public class LayerEntry
    {
        public LayerConfig LayerConfig;
    }

    public class LayerManager : Singleton<LayerManager>
    {
        public LayerEntry GetLayerEntry(Layer layer)
        {
            return new LayerEntry { LayerConfig = Engine.FindAll<LayerConfig>().FirstOrDefault(c => c.Layer == layer) };
        }
    }

    public class UIManager : MonoSingleton<UIManager>
    {
        /// <summary>Shows, hides or toggles the layer's object, after delay seconds when it is positive.</summary>
        public void Switch(Layer layer, UIAction action, float delay = 0f)
        {
            if (delay > 0) { Singleton<Timer>.Instance.Add(delay, () => Switch(layer, action)); return; }
            LayerConfig config = Singleton<LayerManager>.Instance.GetLayerEntry(layer).LayerConfig;
            if (!config) return;
            bool show = action == UIAction.Show || action == UIAction.Toggle && !config.gameObject.activeSelf;
            config.gameObject.SetActive(show);
            foreach (View view in config.GetComponents<View>())
            {
                if (show) view.onShow(); else view.onHide();
            }
        }
    }

    public class SoundManager : MonoSingleton<SoundManager>
    {
        public enum SoundType { Music, Soundeffect }

        public bool AllowMusic { get; private set; } = true;
        public bool AllowSoundeffect { get; private set; } = true;
        readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        public void EnableDisableSound(SoundType type, bool enable)
        {
            if (type == SoundType.Music)
            {
                AllowMusic = enable;
                if (!enable) StopMusic();
            }
            else AllowSoundeffect = enable;
        }

        /// <summary>Blank clips, made on first use.</summary>
        public AudioClip GetAudioClip(string name)
        {
            if (!clips.TryGetValue(name, out AudioClip clip)) clips[name] = clip = new AudioClip { name = name, length = 0.5f };
            return clip;
        }

        /// <summary>Starts the clip as a child "Audio: NAME"; music loops until StopMusic.</summary>
        public AudioSource Play(string name, SoundType type, bool loop = false, float volume = 1f, float delay = 0f, float fade = 0f)
        {
            if (type == SoundType.Music ? !AllowMusic : !AllowSoundeffect) return null;
            var go = new GameObject("Audio: " + name);
            go.transform.SetParent(transform);
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = GetAudioClip(name);
            source.loop = loop || type == SoundType.Music;
            source.volume = volume;
            source.Play();
            if (!source.loop) Destroy(go, source.clip.length);
            return source;
        }

        public AudioSource PlaySound(string name, SoundType type, bool loop, float volume, float pitch)
        {
            return Play(name, type, loop, volume);
        }

        public void StopMusic()
        {
            foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
                if (source.loop) Destroy(source.gameObject);
        }

        public void RestoreSounds()
        {
            foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true)) source.volume = 1f;
        }
    }
}
