using UnityEngine;
using DG.Tweening;

// 音效和背景音乐
public class AudioController : Singleton_Normal<AudioController> {
	private const int SoundSourceCount = 4;

	private GameObject _root;
	private AudioSource[] _soundSources;
	private int _nextSound = 0;
	private AudioSource _bgmIntro;
	private AudioSource _bgmLoop;
	private float _bgmVolume = 0f;
	private Tweener _bgmFade;

	// The sources live on their own object, made again when a new scene has destroyed it.
	void check(){
		if (_root != null) {
			return;
		}
		_root = new GameObject ("AudioController");
		_soundSources = new AudioSource[SoundSourceCount];
		for (int i = 0; i < SoundSourceCount; i++) {
			_soundSources [i] = _root.AddComponent<AudioSource> ();
		}
		_bgmIntro = _root.AddComponent<AudioSource> ();
		_bgmLoop = _root.AddComponent<AudioSource> ();
		_bgmLoop.loop = true;
		_bgmFade = null;
	}

	public void SoundPlay(string name, float volume, float pitch = 1f, float delay = 0f){
		if (delay > 0f) {
			MUtilsox.Instance.DoBeforeTime (MUtilsox.DefTag, delay, (int a, int b) => SoundPlay (name, volume, pitch));
			return;
		}
		check ();
		// Sources are used in turn, so a new sound's pitch does not change one still playing.
		AudioSource source = _soundSources [_nextSound];
		_nextSound = (_nextSound + 1) % SoundSourceCount;
		source.pitch = pitch;
		source.PlayOneShot (Resources.Load<AudioClip> (name), volume);
	}

	// 第一首播一次，然后第n首循环
	public void BGMPlay(string[] clips, float volume, float fadeTime, int n){
		check ();
		killFade ();
		_bgmVolume = volume;

		// The fade-in is on the intro; the loop follows it at full volume.
		_bgmIntro.clip = Resources.Load<AudioClip> (clips [0]);
		_bgmIntro.volume = fadeTime > 0f ? 0f : volume;
		_bgmIntro.Play ();
		_bgmLoop.clip = Resources.Load<AudioClip> (clips [n - 1]);
		_bgmLoop.volume = volume;
		_bgmLoop.PlayDelayed (_bgmIntro.clip.length);

		if (fadeTime > 0f) {
			_bgmFade = DOTween.To (() => _bgmIntro.volume, (float v) => _bgmIntro.volume = v, volume, fadeTime);
		}
	}

	public void BGMStop(float fadeTime){
		check ();
		killFade ();
		if (fadeTime > 0f) {
			_bgmFade = DOTween.To (() => _bgmVolume, setBGMVolume, 0f, fadeTime).OnComplete (stopBGM);
		} else {
			stopBGM ();
		}
	}

	void stopBGM(){
		_bgmIntro.Stop ();
		_bgmLoop.Stop ();
	}

	// Fading out: neither source gets louder than the level.
	void setBGMVolume(float v){
		_bgmVolume = v;
		_bgmIntro.volume = Mathf.Min (_bgmIntro.volume, v);
		_bgmLoop.volume = v;
	}

	void killFade(){
		if (_bgmFade != null) {
			_bgmFade.Kill ();
			_bgmFade = null;
		}
	}
}
