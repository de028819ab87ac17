using System.Collections;
using UnityEngine;

public class RingDesignManager : GamePageManager
{
    public static RingDesignManager Instance;

    [Space]
    public RingDesignUIController uiController;
    public ParticleSystem replaceParticle;
    [HideInInspector]
    public bool IsLevelComplete;

    void Awake()
    {
        Instance = this;
    }

    public void StartMakeUpRing()
    {
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        return false;
    }

    public IEnumerator ShowLevelComplete()
    {
        yield break;
    }
}
