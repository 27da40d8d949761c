using System;
using UnityEngine;

/// <summary>
/// Plays the music on bgm and the effects on sfx; clips are found by name. Effects play only while
/// the SFX setting is on.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    [Header("Link")]
    public AudioSource bgm;
    public AudioSource sfx;
    public AudioClip[] clips; // bgm, skip_bgm, open, missile, break, jump, die

    private void Awake()
    {
        instance = this;
    }

    public void Play(string name)
    {
        if (GameManager.instance.isSFXOn)
        {
            sfx.PlayOneShot(GetClip(name));
        }
    }

    public void PlayBGM(string name)
    {
        PlayBGM(name, 0);
    }

    public void PlayBGM(string name, float time)
    {
        bgm.clip = GetClip(name);
        bgm.time = time;
        bgm.Play();
    }

    public void BGM_Mute(bool isMute)
    {
        bgm.mute = isMute;
    }

    private AudioClip GetClip(string name)
    {
        return Array.Find(clips, clip => clip.name == name);
    }
}
