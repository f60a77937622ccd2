/*
 * Plays named audio clips through a fixed set of AudioSource components. Awake builds a
 * key-to-clip dictionary from the serialized list, and PlayAudio looks a key up and hands the clip
 * to the first source that is idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    #region Configs
    [SerializeField]
    protected List<AudioSource> audioSources;

    [SerializeField]
    protected List<AudioSt> audioStList;
    [System.Serializable]
    public struct AudioSt
    {
        public string key;
        public AudioClip clip;
    }
    #endregion


    #region Data
    protected Dictionary<string, AudioClip> audioDict;
    #endregion




    #region
    protected void InitAudioDict()
    {
        this.audioDict = new Dictionary<string, AudioClip>();
        foreach (var ast in this.audioStList)
        {
            // On a duplicate key the first entry in the list wins and later ones are ignored.
            if (!this.audioDict.ContainsKey(ast.key))
            {
                this.audioDict.Add(ast.key, ast.clip);
            }
        }
    }

    protected AudioClip GetAudioByKey(string key)
    {
        if (this.audioDict.TryGetValue(key, out var clip))
        {
            return clip;
        }

        return null;
    }
    #endregion



    #region Unity lifecycle
    protected override void Awake()
    {
        base.Awake();
        this.InitAudioDict();
    }
    #endregion



    #region Play audio
    /// <summary>
    /// An unknown key does nothing, and if every source is busy the request is dropped rather than
    /// interrupting a playing clip.
    /// </summary>
    public void PlayAudio(string key)
    {
        var clip = this.GetAudioByKey(key);
        if (clip != null)
        {
            foreach (var source in this.audioSources)
            {
                if (!source.isPlaying)
                {
                    source.clip = clip;
                    source.Play();
                    return;
                }
            }
        }
    }
    #endregion
}
