using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A level page: the five step flags, the shared particles and music, praise sounds, and the scene lock.
/// </summary>
public class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    [HideInInspector]
    public bool STEP_1, STEP_2, STEP_3, STEP_4, STEP_5;

    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem levelfinishParticle;
    public AudioClip bgMusic;

    private string[] m_Sounds;
    private int m_SoundRandCount;

    protected override IEnumerator Start()
    {
        gamePageInstance = this;
        yield return base.Start();
        if (IapPopUp.IsBought(IapPopUp.IapShopType.Full_Level))
        {
            OnUnlockLevels();
            OnUnlockContents();
        }
    }

    public void SetSounds(string[] sounds)
    {
        m_Sounds = sounds;
    }

    /// <summary>
    /// Every second call plays one of the sounds set by SetSounds.
    /// </summary>
    public void PlayRandomSound()
    {
        m_SoundRandCount++;
        if (m_SoundRandCount % 2 == 0)
        {
            AudioManager.Instance.PlaySoundEffect(m_Sounds[UnityEngine.Random.Range(0, m_Sounds.Length)]);
        }
    }

    public void ResetSoundRandCount()
    {
        m_SoundRandCount = 0;
    }

    /// <summary>
    /// Runs onUnlocked when the map has unlocked this level ("Level3" is map level 3), else goes back
    /// to the map.
    /// </summary>
    public void ShowSceneLock(string level, Action onUnlocked)
    {
        if (UnlockManager.instance.GetUnlockMapLevel() >= int.Parse(level.Substring("Level".Length)))
        {
            onUnlocked();
        }
        else
        {
            Loading.Create("MapPage");
        }
    }

    /// <summary>
    /// After the full version is bought: unlocks the open page and the open popups.
    /// </summary>
    public static void UnlockBought()
    {
        if (gamePageInstance)
        {
            gamePageInstance.OnUnlockLevels();
            gamePageInstance.OnUnlockContents();
        }
        BasePopUp.UnlockShownPopups();
    }

    protected virtual void OnUnlockLevels()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }
}
