using UnityEngine;

/// <summary>
/// A sound effect played on its own object's AudioSource (a crepe's plate sizzle).
/// </summary>
public class SoundUnit : MonoBehaviour
{
	private AudioSource source;

	private AudioSource Source()
	{
		if (source == null)
		{
			source = GetComponent<AudioSource>();
		}
		return source;
	}

	public void Play(Sound.SeType type, bool loop)
	{
		var s = Source();
		s.clip = Sound.GetSe(type);
		s.loop = loop;
		s.Play();
	}

	public void Stop()
	{
		Source().Stop();
	}

	public bool IsPlay()
	{
		return Source().isPlaying;
	}
}
