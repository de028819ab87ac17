// Stand-in for the Spine runtime: a skeleton animation that keeps its animation name and slot visibility.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Slot
    {
        public bool Visible = true;
    }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> m_Slots = new Dictionary<string, Slot>();
        public Slot FindSlot(string slotName) => m_Slots.TryGetValue(slotName, out Slot s) ? s : m_Slots[slotName] = new Slot();
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string AnimationName;
        public Skeleton skeleton = new Skeleton();
    }
}
