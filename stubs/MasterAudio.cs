// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio): no sound device. PlaySound records
// each request (name, delay) in MasterAudio.Played; the volumes are kept; SafeInstance is the live
// MasterAudio component, which persists across scenes as the plug-in's "persist" option does.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio instance;
        public static readonly List<(string name, float delay)> Played = new List<(string name, float delay)>();
        public static bool IsWarming;
        public static float MasterVolumeLevel = 1, PlaylistMasterVolume = 1;
        public bool persistBetweenScenes = true;


        public static MasterAudio SafeInstance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<MasterAudio>();
                return instance == null ? null : instance;
            }
        }

        void Awake()
        {
            if (instance != null && instance != this) { Destroy(gameObject); return; }
            instance = this;
            if (persistBetweenScenes) DontDestroyOnLoad(gameObject);
        }

        public static bool PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
        {
            Played.Add((sType, delaySoundTime));
            return true;
        }
    }

    public class DynamicSoundGroupCreator : MonoBehaviour
    {
        public bool removeGroupsOnSceneChange = true;
    }

    public class PlaylistController : MonoBehaviour { }
}
