/*
 * Shows a storyboard popup: ShowStoyBoard opens it through Show, stores the picture, boards, voice
 * and waits, and queues the images for preload. OnStart sets the sprites, OnShow starts the timed
 * playback and OnClose stops the voice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The storyboard before a level: a picture and a board (then a second board when given) while the
/// voice plays; it closes itself after the time.
/// </summary>
public class StoryBoardPopup : BasePopUp
{
    public Image bg;
    public Image board;

    private string m_Board, m_Board2, m_Voice;
    private string m_Bg;
    private float m_Seconds, m_Seconds2;

    public static StoryBoardPopup ShowStoyBoard(string bg, string board, string voice, float seconds, string board2 = null, float seconds2 = 0)
    {
        StoryBoardPopup popup = Show<StoryBoardPopup>("StoryBoardPopup");
        popup.m_Bg = bg;
        popup.m_Board = board;
        popup.m_Voice = voice;
        popup.m_Seconds = seconds;
        popup.m_Board2 = board2;
        popup.m_Seconds2 = seconds2;
        // OnStart and PlayBoards read these paths from loadedSprite, so each board they use is
        // queued here.
        popup.preloadPaths.Add(bg);
        popup.preloadPaths.Add(board);
        if (board2 != null)
        {
            popup.preloadPaths.Add(board2);
        }
        return popup;
    }

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite[m_Bg];
        board.sprite = loadedSprite[m_Board];
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(PlayBoards());
    }

    private IEnumerator PlayBoards()
    {
        AudioManager.Instance.PlayMusic(m_Voice);
        yield return new WaitForSeconds(m_Seconds);
        // With no second board, seconds2 is never waited on. With one, seconds 3 and seconds2 2
        // close the popup 5 s after OnShow.
        if (m_Board2 != null)
        {
            board.sprite = loadedSprite[m_Board2];
            yield return new WaitForSeconds(m_Seconds2);
        }
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Stopping by path here also cuts the voice when the popup closes before the waits end.
        AudioManager.Instance.StopMusicByPath(m_Voice);
    }
}
