/*
 * Slides the map page's buttons into place with staggered tweens and sounds, then binds the sound
 * toggle to the saved audio setting, where on means muted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class MapUIController : MonoBehaviour
{
    public Toggle btnSound;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;

    public void Init()
    {

    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);

        // Buttons start at delays of 0, 0.1, 0.2 and 0.4s, and the later swing sounds get the
        // matching 0.2 and 0.4 values.
        btnHome.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOAnchorPosY(-170f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        (btnSound.transform as RectTransform).DOAnchorPosY(-50f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        btnStore.DOAnchorPosX(-80f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);

        //btnSound
        int audio = PlayerPrefs.GetInt("audio", 1);
        // Stored 1 means sound on and is the default. The listener is added after isOn is set, so
        // this first assignment does not run OnAudioChange.
        btnSound.isOn = audio == 0;
        btnSound.onValueChanged.AddListener(OnAudioChange);
    }

    private void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.isOn = flag;
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        // AudioListener.volume is global, so muting silences every source, not only music.
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }
}
