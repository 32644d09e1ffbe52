using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent sound player shared by all scenes.
/// </summary>
public class SoundEffectsHelper : MonoBehaviour
{

    public static SoundEffectsHelper Instance;

	/* sfx */
	public AudioClip sfxCorrect;
	public AudioClip sfxWrong;
	public AudioClip sfxReward;
	public AudioClip sfxButton;
	public AudioClip sfxRocket;
	public AudioClip sfxExplode;

	/* volumes */
	public float sfxVol = 1f;
	public float bgmVol = 1f;

	/* audio sources */
	private AudioSource currentSound;
	private AudioSource currentSFX;

    void Awake()
	{
		// Register the singleton
		if (Instance == null)
		{
			// Survives scene loads; a copy in a later scene destroys itself so only the first
			// instance stays.
			DontDestroyOnLoad(this);
			Instance = this;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}


    // Use this for initialization
    void Start()
    {
        
    }

	// Update is called once per frame
	void Update()
    {
		
    }

	/* utility methods */
	private AudioSource PlayClipAt(AudioClip clip, Vector3 pos)
	{
		GameObject tempGO = new GameObject("TempAudio"); // create the temp object
		tempGO.transform.position = pos; // set its position
		AudioSource aSource = tempGO.AddComponent<AudioSource>(); // add an audio source
		aSource.clip = clip; // define the clip
		aSource.Play(); // start the sound
		Destroy(tempGO, clip.length); // destroy object after clip duration
		return aSource; // return the AudioSource reference
	}

	
	/* single sound methods */
	public void MakeSFX(AudioClip originalClip, float volume)
	{
		// Cancels any running sequence so a single effect never overlaps with one.
		StopAllCoroutines();

		/* stop the current track, if any */
		if (currentSFX != null)
		{
			// Cuts off the previous effect, so only one effect plays at a time.
			currentSFX.Stop();
		}

		/* start the new track and set it as the current one */
		currentSFX = PlayClipAt(originalClip, transform.position);
		currentSFX.volume = volume;
		// A spatial blend of 0 plays the sound in 2D, so its volume does not depend on position.
		currentSFX.spatialBlend = 0;
	}

	/* sequence sound methods */
	public void MakeSoundSequences(AudioClip[] originalClip, float volume)
	{
		StopAllCoroutines();
		StartCoroutine(MakeSoundSequence(originalClip, volume));
	}

	/* sequence sound methods */
	public IEnumerator MakeSoundSequence(AudioClip[] originalClip, float volume)
	{
		for (int i = 0; i < originalClip.Length; i++)
		{
			AudioSource sound = PlayClipAt(originalClip[i], transform.position);
			sound.spatialBlend = 0; // makes the sound 2D
			sound.volume = volume;

			// Waits for the full length of each clip before starting the next, so the clips play
			// back to back.
			yield return new WaitForSeconds(originalClip[i].length);
		}
	}

	/* specialized sound methods */
	public void MakeWrongSFX()
	{
		MakeSFX(sfxWrong, sfxVol);
	}

	public void MakeCorrectSFX()
	{
		MakeSFX(sfxCorrect, sfxVol);
	}

	public void MakeExplosionSFX()
	{
		MakeSFX(sfxExplode, sfxVol);
	}

	public void MakeRocketSFX()
	{
		MakeSFX(sfxRocket, sfxVol);
	}

	public void MakeRewardSFX()
	{
		MakeSFX(sfxReward, sfxVol);
	}

	public void MakeButtonSound()
	{
		MakeSFX(sfxButton, sfxVol);
	}
}
