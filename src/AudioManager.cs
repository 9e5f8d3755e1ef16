/*
 * Plays the game's music and sound effects through one persistent instance, with static wrappers
 * that check a saved on/off flag before they touch that instance's audio sources. The flag is
 * stored in PlayerPrefs and also drives the global AudioListener pause, which is applied in Awake
 * and again on every Toggle. Music changes are volume crossfades run as coroutines on the
 * instance. The death sound takes its clip from an argument, from the default, or from a clip set
 * earlier by ChangeDeathAudioClip.
 */
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Sets the step count for both music crossfades and caps the number of coin sounds in one
    /// reward burst.
    /// </summary>
    const int MAX_COIN_LOOP = 10;
    private const string PREF_AUDIO_ENABLED = "AudioEnabled";

    #region STATIC
    public static AudioManager instance;

    /// <summary>
    /// A missing key reads as 1, so audio starts enabled on a fresh install.
    /// </summary>
    public static bool isEnabled
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_AUDIO_ENABLED, 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(PREF_AUDIO_ENABLED, value ? 1 : 0);
        }
    }
    #endregion
    // audio sources
    [SerializeField] AudioSource _actionMusicAS;
    [SerializeField] AudioSource _music1;
    [SerializeField] AudioSource _laserSoundAS;
    [SerializeField] AudioSource _coinSoundAS;
    [SerializeField] AudioSource _deathSoundAS;
    [SerializeField] AudioSource _ticketCollectSoundAS;

    // audio clips
    [SerializeField] AudioClip _defaultDeathAudioClip;

    // runtime variables
    AudioClip _currentDeathAudioClip;

    private void Awake()
    {
        // Only the first instance registers and later copies destroy their own object; the play
        // methods read instance, so one must have woken before they are called.
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
		ToggleAudioListener();
    }

    public static void Toggle()
    {
        isEnabled = !AudioManager.isEnabled;
		ToggleAudioListener();
    }

	private static void ToggleAudioListener()
	{
		// Pausing the listener also halts audio that is already playing, not only new sounds.
		AudioListener.pause = !isEnabled;
	}

    public static void PlayActionMusic()
    {
        if (isEnabled)
        {
            instance.StartCoroutine(instance.playActionMusicCoroutine());
        }
    }

    /// <summary>
    /// Ten steps of 0.07 every 0.1 s move about 0.7 of volume from _music1 to _actionMusicAS over
    /// roughly one second; StopActionMusicCoroutine runs the same ramp in reverse.
    /// </summary>
    public IEnumerator playActionMusicCoroutine()
    {
        for (int i = 0; i < MAX_COIN_LOOP; i++)
        {
            instance._actionMusicAS.volume += 0.07f;
            instance._music1.volume -= 0.07f;
            yield return new WaitForSeconds(0.1f);
        }
    }

    public static void StopActionMusic()
    {
        if (isEnabled)
        {
            instance.StartCoroutine(instance.StopActionMusicCoroutine());
        }
    }

    public IEnumerator StopActionMusicCoroutine()
    {
        for (int i = 0; i < MAX_COIN_LOOP; i++)
        {
            instance._actionMusicAS.volume -= 0.07f;
            instance._music1.volume += 0.07f;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Clip priority is a non-null argument first, then the default when playDefault is set, and
    /// otherwise the clip chosen by ChangeDeathAudioClip, falling back to the default while none
    /// has been chosen.
    /// </summary>
    public static void PlayDieSound(AudioClip clip = null, bool playDefault = false)
    {
        if (!isEnabled) return;
        if (clip != null)
        {
            instance._deathSoundAS.clip = clip;
        }
        else if (playDefault)
        {
            instance._deathSoundAS.clip = instance._defaultDeathAudioClip;
        }
        else
        {
            if (instance._currentDeathAudioClip == null)
            {
                instance._deathSoundAS.clip = instance._defaultDeathAudioClip;
            }
            else
            {
                instance._deathSoundAS.clip = instance._currentDeathAudioClip;
            }
        }

        instance._deathSoundAS.Play();
    }

    public static void PlayCoin(bool multi = false)
    {
        if (isEnabled && (!instance._coinSoundAS.isPlaying || multi))
        {
            // A pitch between 1 and 1.1 keeps repeated coin sounds from being identical; multi
            // restarts the source even while it is mid-play.
            instance._coinSoundAS.pitch = Random.Range(1f, 1.1f);
            instance._coinSoundAS.Play();
        }
    }

    public static void PlayLaser()
    {
        if (isEnabled)
        {
            instance._laserSoundAS.Play();
        }
    }

    /// <summary>
    /// A null argument stores the default clip rather than clearing the choice.
    /// </summary>
    public static void ChangeDeathAudioClip(AudioClip deathAudioClip)
    {
        if (deathAudioClip == null)
        {
            instance._currentDeathAudioClip = instance._defaultDeathAudioClip;
            return;
        }
        instance._currentDeathAudioClip = deathAudioClip;
    }

    public static void PlayRewardCollect()
    {
        if (instance._ticketCollectSoundAS == null) return;
        instance._ticketCollectSoundAS.Play();
    }

    public static void PlayRewardCoinCollect(int amount)
    {
        instance.StartCoroutine(instance.PlayRewardCoinCollectCoroutine(amount));
    }

    IEnumerator PlayRewardCoinCollectCoroutine(int amount)
    {
        // Caps the burst, so 25 coins play 10 sounds 0.05 s apart, and zero or less plays none;
        // each PlayCoin still checks isEnabled.
        amount = amount > MAX_COIN_LOOP ? MAX_COIN_LOOP : amount;
        for(int i=0; i<amount; i++)
        {
            PlayCoin(true);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
