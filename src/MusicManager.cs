/*
 * Crossfades the ambient music to follow the collected-card count. The object survives scene
 * loads. Each frame it reads cardsCollected from the object tagged GameManager, clamped to 0..4.
 * When that index differs from the last one, including on the first frame, it starts a fade into
 * the matching clip.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public float fadeTime = 0.5f;
    public AudioClip[] backgroundAmbientFiles;

    int prevIndex = -1;

    float startedFadeAt;
    bool transitionOn;

    AudioSource audio1;
    AudioSource audio2;

    private int tmpIndex;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Q)) { tmpIndex -= 1; }
        if(Input.GetKeyDown(KeyCode.E)) { tmpIndex += 1; }

        if (transitionOn)
        {
            UpdateTransition();
        }

        int newIndex = GetCurrentAmbientIndex();
        if (newIndex != prevIndex)
        {
            prevIndex = newIndex;
            Debug.Log(backgroundAmbientFiles[GetCurrentAmbientIndex()].name);

            SetBackgroundClip(newIndex);
        }
	}

    void SetBackgroundClip(int index)
    {
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        
        // The main camera needs at least two AudioSources: the first plays the current clip, and
        // the second fades in the new one from the same playback time.
        audio1 = camera.GetComponents<AudioSource>()[0];
        audio2 = camera.GetComponents<AudioSource>()[1];

        StartTransition(index);
    }

    void StartTransition(int index)
    {
        audio2.clip = backgroundAmbientFiles[index];
        audio2.time = audio1.time;
        audio2.volume = 0;
        audio2.Play();

        startedFadeAt = Time.time;
        transitionOn = true;
    }

    void UpdateTransition()
    {
        if ((Time.time - startedFadeAt) < fadeTime)
        {
            // The volumes move linearly in opposite directions; with fadeTime 0.5, both are 0.5 at
            // 0.25 s.
            float percentOfFade = (Time.time - startedFadeAt) / fadeTime;
            audio1.volume = 1 - percentOfFade;
            audio2.volume = percentOfFade;
        }
        else
        {
            // After the fade the new clip is handed back to the first source, so the next
            // transition again fades out the first source.
            audio1.clip = audio2.clip;
            audio1.time = audio2.time;
            audio1.volume = 1.0f;
            audio2.volume = 0.0f;

            audio1.Play();
            audio2.Stop();

            transitionOn = false;
        }
    }

    int GetCurrentAmbientIndex()
    {
        return Mathf.Min(Mathf.Max(GameObject.FindGameObjectWithTag("GameManager").GetComponent<Manager>().cardsCollected, 0), 4);
    }
}
