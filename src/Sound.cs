using System.Collections;
using UnityEngine;

/// <summary>
/// BGM per area, villa and field, and sound effects, played on a hidden object kept across scenes.
/// </summary>
public class Sound : MonoBehaviour
{
	public enum SeType
	{
		Plate,
		Crepe,
		CatchFood,
		Gift,
		Trash,
		Door,
		FieldOpen,
		FieldClose,
		PopUp,
		Ex_Popup,
		Check,
		SwingUp,
		Mission_Pickup,
		Mission_Complete,
	}

	/// <summary>
	/// BGM volume normally and while a popup or a field lowers it.
	/// </summary>
	private const float BgmNormalVolume = 1.0f;
	private const float BgmSmallVolume = 0.3f;

	private static Sound instance;
	private AudioSource bgm;
	private AudioSource se;

	/// <summary>
	/// Builds the sound object on first call.
	/// </summary>
	public static void Init(Data data)
	{
		if (instance == null)
		{
			var obj = new GameObject("Sound");
			instance = obj.AddComponent<Sound>();
			instance.bgm = obj.AddComponent<AudioSource>();
			instance.bgm.loop = true;
			instance.bgm.volume = BgmNormalVolume;
			instance.se = obj.AddComponent<AudioSource>();
			DontDestroyOnLoad(obj);
		}
	}

	public static AudioClip GetSe(SeType type)
	{
		return Resources.Load<AudioClip>("Sound/Se/" + type);
	}

	public static void PlayBgm(Data.AreaData.eArea area, bool restart = false)
	{
		_playBgm("Sound/Bgm/Area/" + area, restart);
	}

	public static void PlayBgm(Data.eVillaType villa, bool restart = false)
	{
		_playBgm("Sound/Bgm/Villa/" + villa, restart);
	}

	public static void PlayBgm(Field.Type type, bool restart = false)
	{
		_playBgm("Sound/Bgm/Field/" + type, restart);
	}

	/// <summary>
	/// A clip already playing goes on unless restart is set.
	/// </summary>
	private static void _playBgm(string path, bool restart)
	{
		var clip = Resources.Load<AudioClip>(path);
		if (!restart && instance.bgm.clip == clip && instance.bgm.isPlaying)
		{
			return;
		}
		instance.bgm.Stop();
		instance.bgm.clip = clip;
		instance.bgm.Play();
	}

	public static bool IsPlayBgm()
	{
		return instance.bgm.isPlaying;
	}

	public static void PauseBgm()
	{
		instance.bgm.Pause();
	}

	public static void UnPauseBgm()
	{
		instance.bgm.UnPause();
	}

	public static void SetBgmNormal()
	{
		instance.bgm.volume = BgmNormalVolume;
	}

	public static void SetBgmSmall()
	{
		instance.bgm.volume = BgmSmallVolume;
	}

	public static void PlaySe(SeType type)
	{
		instance.se.PlayOneShot(GetSe(type));
	}

	/// <summary>
	/// Plays first at once and second delay seconds later.
	/// </summary>
	public static void PlaySe(float delay, SeType first, SeType second)
	{
		PlaySe(first);
		instance.StartCoroutine(instance.PlaySeLater(delay, second));
	}

	private IEnumerator PlaySeLater(float delay, SeType type)
	{
		yield return new WaitForSeconds(delay);
		PlaySe(type);
	}
}
