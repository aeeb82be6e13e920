/*
 * Pairs a frame index with a sound file; LoadClip loads the clip from Resources at basePath plus
 * FileName and reports success.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimationSound
{
    public int Frame;
    public string FileName;

    internal AudioClip Source;

    public AnimationSound(int frame, string fileName)
    {
        Frame = frame;
        FileName = fileName;
    }

    public bool LoadClip(string basePath)
    {
        Source = (AudioClip)Resources.Load(basePath + FileName);
        return (Source != null);
    }
}
