/*
 * Singleton that loops one BGM track and one ambient track chosen by index, and plays sound
 * effects with random pitch variation and distance falloff from the player. Start chooses from the
 * scene name whether music plays, records every SFX's inspector pitch and volume, and sets the
 * per-scene BGM, footstep and ambient indices. Update then keeps the selected tracks playing while
 * their flags are set and stops them when the flags are cleared, so other code mostly toggles
 * playBGM and playAmbinet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    // 单例
    public static AudioManager instance;
    public static class SFXSoundName { public const int DropItem = 30; }

    [SerializeField] private float sfxMinDistance;

    [Header("Foot Sound Index")] public int footSoundIndex;

    [Header("SFX")] [SerializeField] private AudioSource[] sfxs;
    [SerializeField] private float[] sfxPitchs;
    [SerializeField] private float[] sfxVolumes;

    [Header("BGM")] [SerializeField] private AudioSource[] bgms;
    public int bgmIndex;
    public bool playBGM;

    [Header("Failed BGM")] [SerializeField]
    private AudioSource failedBGM;

    [Header("Ambinet")] [SerializeField]
    private AudioSource[] ambinets;

    [SerializeField] private int ambinetIndex;
    public bool playAmbinet;

    private void Awake()
    {
        // A newer instance replaces the existing one and destroys its GameObject, so the most
        // recently loaded manager wins.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(instance.gameObject);
            instance = this;
        }
    }

    private void Start()
    {
        // -1 means no ambient track; it stays so in scenes the switch below does not list, and
        // Update then skips ambient playback.
        ambinetIndex = -1;
        // 初始化 play bgm & ambinet, BGM 和 SFX 等信息
        if (SceneManager.GetActiveScene().name == "Main Menu")
        {
            // In the main menu, playAmbinet keeps its serialized value; other scenes start with
            // both flags off until something sets them.
            playBGM = true;
        }
        else
        {
            playBGM = false;
            playAmbinet = false;
        }

        InitSFXInfos();
        InitParamsBySceneName();
    }

    private void Update()
    {
        if (playBGM)
        {
            // Restarting a track once it ends makes the BGM loop from this check.
            if (!bgms[bgmIndex].isPlaying)
            {
                PlayBGM(bgmIndex);
            }
        }
        else
        {
            StopAllBGM();
        }

        if (playAmbinet)
        {
            if (ambinetIndex < 0) return;
            if (!ambinets[ambinetIndex].isPlaying)
            {
                PlayAmbinet(ambinetIndex);
            }
        }
        else
        {
            StopAllAmbinet();
        }
    }

    private void InitParamsBySceneName()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // A scene name not listed leaves bgmIndex at its serialized value and ambinetIndex at -1.
        switch (sceneName)
        {
            case "Whispering Meadows":
                bgmIndex = 1;
                footSoundIndex = 5;
                ambinetIndex = 0;
                break;
            case "Ancient Battlefield":
                bgmIndex = 0;
                footSoundIndex = 5;
                ambinetIndex = 1;
                break;
            case "Castle Mystery":
                bgmIndex = 2;
                footSoundIndex = 6;
                ambinetIndex = 1;
                break;
            case "Place of Cultivation":
                bgmIndex = 3;
                footSoundIndex = 5;
                ambinetIndex = 1;
                break;
            case "The End":
                bgmIndex = 5;
                footSoundIndex = 6;
                ambinetIndex = 1;
                break;
            case "Depths of the Mountains":
                bgmIndex = 4;
                footSoundIndex = 5;
                ambinetIndex = 0;
                break;
        }
    }

    private void InitSFXInfos()
    {
        // The baselines are stored so that pitch jitter and distance volume in PlaySFX always
        // start from the inspector values and do not drift.
        sfxPitchs = new float[sfxs.Length];
        sfxVolumes = new float[sfxs.Length];
        for (int i = 0; i < sfxs.Length; i++)
        {
            sfxPitchs[i] = sfxs[i].pitch;
            sfxVolumes[i] = sfxs[i].volume;
        }
    }

    // *播放指定 SFX, 不会叠加相同的 SFX
    public void PlaySFX(int _sfxIndex, Transform _source = null)
    {
        // An SFX that is already playing is not restarted, so rapid calls do not stack the same
        // sound.
        if (sfxs[_sfxIndex].isPlaying) return;
        sfxs[_sfxIndex].volume = sfxVolumes[_sfxIndex];
        if (_source != null)
        {
            float distanceBetweenTarget = Vector2.Distance(
                PlayerManager.instance.player.playerCenterTransform.position,
                _source.position);
            if (distanceBetweenTarget > sfxMinDistance) return;
            // Falloff is linear and halved: with sfxMinDistance 10 and the source 4 away, volume
            // is (1 - 0.4) * 0.5 = 0.3.
            sfxs[_sfxIndex].volume = (1 - distanceBetweenTarget / sfxMinDistance) * 0.5f;
        }

        if (_sfxIndex < sfxs.Length)
        {
            sfxs[_sfxIndex].pitch = sfxPitchs[_sfxIndex] +
                                    Random.Range(-0.1f, 0.1f);
            sfxs[_sfxIndex].Play();
        }
    }

    public void PlaySFX(AudioSource _sound, Transform _source, float _pitch)
    {
        // This overload restarts the given source, takes its pitch from the caller and uses
        // unhalved falloff, so a source 4 of 10 away plays at volume 0.6; out of range, the sound
        // stays stopped.
        if (_sound.isPlaying) _sound.Stop();
        _sound.pitch = _pitch + Random.Range(-0.1f, 0.1f);
        _sound.volume = 1f;

        float distanceBetweenTarget = Vector2.Distance(
            PlayerManager.instance.player.playerCenterTransform.position,
            _source.position);

        if (distanceBetweenTarget > sfxMinDistance) return;
        _sound.volume = 1 - distanceBetweenTarget / sfxMinDistance;
        _sound.Play();
    }

    public void StopSFX(int _sfxIndex)
    {
        if (_sfxIndex < sfxs.Length) sfxs[_sfxIndex].Stop();
    }

    public void PlayRandomBGM()
    {
        bgmIndex = Random.Range(0, bgms.Length);
        PlayBGM(bgmIndex);
    }

    // *播放指定 BGM
    public void PlayBGM(int _bgmIndex)
    {
        bgmIndex = _bgmIndex;
        StopAllBGM();
        bgms[bgmIndex].Play();
    }

    public void StopAllBGM()
    {
        for (int i = 0; i < bgms.Length; i++)
        {
            bgms[i].Stop();
        }
    }

    // *播放失败 BGM
    public void PlayFailedBGM()
    {
        // Clearing playBGM makes Update stop the regular BGM on the next frame while the failed
        // track plays.
        playBGM = false;
        failedBGM.Play();
    }

    public void StopFailedBGM()
    {
        failedBGM.Stop();
    }

    public void ReturnBGM()
    {
        failedBGM.Stop();
        playBGM = true;
        // Resumes the last selected bgmIndex; the early return avoids restarting a track that is
        // already playing.
        if (bgms[bgmIndex].isPlaying) return;
        bgms[bgmIndex].Play();
    }

    // *播放指定 Ambinet
    public void PlayAmbinet(int _ambinetIndex)
    {
        ambinetIndex = _ambinetIndex;
        StopAllAmbinet();
        ambinets[ambinetIndex].Play();
    }

    public void StopAllAmbinet()
    {
        for (int i = 0; i < ambinets.Length; i++)
        {
            ambinets[i].Stop();
        }
    }
}
