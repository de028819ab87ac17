/*
 * Story controller with no behaviour; its Init is an empty hook.
 */
using UnityEngine;

public class ClassRoomStoryController : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init()
    {
    }
}
