/*
 * Plays the game's sounds for the whole run through three AudioSources it adds to itself: the
 * looping BGM, and the one-shot SE and voices. Clip n of each kind is loaded from
 * Sounds/BGM/n, Sounds/SE/n and Sounds/Voice/n (the SoundData numbers). Each kind plays at its
 * level in volume; a new BGM level applies to the playing BGM at once.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public class Volume {
		internal AudioSource bgmSource;
		private float bgm = 1f;
		public float BGM {
			get { return bgm; }
			set { bgm = value; if (bgmSource != null) bgmSource.volume = value; }
		}
		public float SE = 1f;
		public float Voice = 1f;
	}

	public Volume volume = new Volume();

	private static SoundManager instance;

	private AudioSource seSource;
	private AudioSource voiceSource;

	public static SoundManager Instance
	{
		get
		{
			if (instance == null) {
				instance = (SoundManager)FindObjectOfType(typeof(SoundManager));
				if (instance == null) instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		volume.bgmSource = gameObject.AddComponent<AudioSource>();
		volume.bgmSource.loop = true;
		volume.bgmSource.volume = volume.BGM;
		seSource = gameObject.AddComponent<AudioSource>();
		voiceSource = gameObject.AddComponent<AudioSource>();
	}

	public void PlayBGM(int index)
	{
		volume.bgmSource.clip = LoadClip("BGM", index);
		volume.bgmSource.Play();
	}

	public void PlaySE(int index)
	{
		seSource.PlayOneShot(LoadClip("SE", index), volume.SE);
	}

	public void PlayVoice(int index)
	{
		voiceSource.PlayOneShot(LoadClip("Voice", index), volume.Voice);
	}

	private AudioClip LoadClip(string kind, int index)
	{
		return (AudioClip)Resources.Load("Sounds/" + kind + "/" + index, typeof(AudioClip));
	}
}
