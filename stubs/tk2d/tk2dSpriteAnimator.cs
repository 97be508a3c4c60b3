// Stand-in for 2D Toolkit's sprite animator and its clips, written for this project from the game's callers
// (the many scripts that Play clips by name and wait on AnimationCompleted), not 2D Toolkit's source.
// Nothing is drawn: a clip is a name, a frame rate, a frame count and a wrap mode, and the animator counts
// time through it. A non-looping clip lasts frames / fps seconds of Time.deltaTime, advanced in the
// animator's Update; when it has run, the animator stops and AnimationCompleted fires once.
// A clip name the Library does not hold plays as a blank placeholder clip of one second.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name = "";
	public float fps = 30f;
	public int frameCount = 1;
	public WrapMode wrapMode = WrapMode.Once;

	/// <summary>Seconds one run of the clip takes (frames / fps).</summary>
	internal float Length
	{
		get { return fps > 0f && frameCount > 0 ? frameCount / fps : 0f; }
	}
}

/// <summary>The clips an animator can play, as the scene supplies them.</summary>
public class tk2dSpriteAnimation
{
	public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (var clip in clips)
		{
			if (clip != null && clip.name == name)
			{
				return clip;
			}
		}
		return null;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>Set by the scene: the clips this animator can play. May be null (every clip is a placeholder).</summary>
	public tk2dSpriteAnimation Library;

	/// <summary>Set by the scene: what Play() plays when no clip has been played yet.</summary>
	public tk2dSpriteAnimationClip DefaultClip;

	/// <summary>Set by the scene: play DefaultClip when the animator starts.</summary>
	public bool playAutomatically;

	/// <summary>Called once when a non-looping clip has run to its end.</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip _clip;
	private float _time;
	private bool _playing;
	private bool _paused;

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return _clip; }
	}

	/// <summary>True from Play until the clip ends or is stopped (a paused clip is still playing).</summary>
	public bool Playing
	{
		get { return _playing; }
	}

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		return Library == null ? null : Library.GetClipByName(name);
	}

	/// <summary>Plays the named clip from its start; if it is the clip already playing, it goes on.</summary>
	public void Play(string name)
	{
		var clip = GetClipByName(name) ?? Placeholder(name);
		if (_playing && _clip != null && _clip.name == clip.name)
		{
			return;
		}
		Begin(clip, 0f);
	}

	/// <summary>Plays the current clip (or DefaultClip) from its start, unless it is already playing.</summary>
	public void Play()
	{
		if (_playing && _clip != null)
		{
			return;
		}
		var clip = _clip ?? DefaultClip;
		if (clip != null)
		{
			Begin(clip, 0f);
		}
	}

	/// <summary>Plays the current clip (or DefaultClip) from that many seconds into it.</summary>
	public void PlayFrom(float clipStartTime)
	{
		var clip = _clip ?? DefaultClip;
		if (clip != null)
		{
			Begin(clip, clipStartTime);
		}
	}

	public void Stop()
	{
		_playing = false;
		_paused = false;
	}

	public void StopAndResetFrame()
	{
		Stop();
		_time = 0f;
	}

	public void Pause()
	{
		_paused = true;
	}

	public void Resume()
	{
		_paused = false;
	}

	private void Start()
	{
		if (playAutomatically && !_playing && DefaultClip != null)
		{
			Begin(DefaultClip, 0f);
		}
	}

	private void Update()
	{
		if (!_playing || _paused)
		{
			return;
		}
		_time += Time.deltaTime;
		var clip = _clip;
		float length = clip.Length;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
		{
			if (length > 0f)
			{
				_time %= length;
			}
			return;
		}
		// A little slack, so that frames of a float step that add up to the length end it.
		if (_time < length - 1e-4f)
		{
			return;
		}
		_time = length;
		_playing = false;
		var completed = AnimationCompleted;
		if (completed != null)
		{
			completed(this, clip);
		}
	}

	private void Begin(tk2dSpriteAnimationClip clip, float startTime)
	{
		_clip = clip;
		_time = Math.Max(0f, startTime);
		_playing = true;
		_paused = false;
	}

	private static tk2dSpriteAnimationClip Placeholder(string name)
	{
		return new tk2dSpriteAnimationClip
		{
			name = name ?? "",
			fps = 1f,
			frameCount = 1,
			wrapMode = tk2dSpriteAnimationClip.WrapMode.Once
		};
	}
}
