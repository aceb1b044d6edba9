using UnityEngine;

// One sound the AudioManager can play, set up in the inspector
[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    public float volume = 1f;
    public float pitch = 1f;
    public bool loop;

    //music is stopped by StopAllMusic, other sounds are not
    public bool isMusic;

    private AudioSource source;

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
    }

    public void Play()
    {
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }
}

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public Sound[] sounds = new Sound[0];

    void Awake()
    {
        if (instance != null)
        {
            if (instance != this)
            {
                //there is already an audio manager from an earlier scene
                Destroy(gameObject);
                return;
            }
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        //each sound gets its own child with an AudioSource
        for (int i = 0; i < sounds.Length; i++)
        {
            GameObject _go = new GameObject("Sound_" + i + "_" + sounds[i].name);
            _go.transform.SetParent(transform);
            sounds[i].SetSource(_go.AddComponent<AudioSource>());
        }
    }

    public void PlaySound(string _name)
    {
        Sound sound = FindSound(_name);
        if (sound != null)
        {
            sound.Play();
        }
    }

    public void StopSound(string _name)
    {
        Sound sound = FindSound(_name);
        if (sound != null)
        {
            sound.Stop();
        }
    }

    public void StopAllSounds()
    {
        foreach (Sound sound in sounds)
        {
            sound.Stop();
        }
    }

    public void StopAllMusic()
    {
        foreach (Sound sound in sounds)
        {
            if (sound.isMusic)
            {
                sound.Stop();
            }
        }
    }

    //null when no sound has that name (some callers pass a name that is not set)
    Sound FindSound(string _name)
    {
        if (string.IsNullOrEmpty(_name))
        {
            return null;
        }
        foreach (Sound sound in sounds)
        {
            if (sound.name == _name)
            {
                return sound;
            }
        }
        Debug.LogWarning("AudioManager: no sound named " + _name);
        return null;
    }
}
