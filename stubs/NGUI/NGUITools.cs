// Stands in for the NGUI UI library: NGUITools helpers. Sound is a placeholder: the clip and volume
// are kept on an AudioSource, and nothing is heard.
using UnityEngine;

public static class NGUITools
{
    static AudioSource mSound;
    static AudioSource mMusic;

    /// <summary>Puts the object and all its children on the layer.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    /// <summary>The nearest component of type T on the object or its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f); }

    /// <summary>Keeps the clip and volume as the last sound played.</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        if (clip == null) return null;
        mSound = Source(mSound, "NGUI Sound");
        mSound.clip = clip;
        mSound.volume = volume;
        return mSound;
    }

    /// <summary>Sets the looping background music; a null clip stops it.</summary>
    public static AudioSource PlayMusic(AudioClip clip)
    {
        mMusic = Source(mMusic, "NGUI Music");
        mMusic.clip = clip;
        mMusic.loop = true;
        return mMusic;
    }

    static AudioSource Source(AudioSource source, string name)
    {
        if (source != null) return source;
        GameObject go = new GameObject(name);
        Object.DontDestroyOnLoad(go);
        return go.AddComponent<AudioSource>();
    }
}
