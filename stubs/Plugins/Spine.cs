// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons that remember the animation on each track and each slot's alpha.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
	public class TrackEntry
	{
		public readonly string AnimationName;
		internal TrackEntry(string animationName) { AnimationName = animationName; }
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => _tracks[trackIndex] = new TrackEntry(animationName);
		// The animation now set on the track, or null.
		public TrackEntry GetCurrent(int trackIndex) => _tracks.TryGetValue(trackIndex, out var e) ? e : null;
		public void ClearTracks() => _tracks.Clear();
	}

	public class Slot
	{
		public float a = 1;
	}

	public class Skeleton
	{
		readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();
		// Slots are made on first use; the stand-in has no skeleton data.
		public Slot FindSlot(string slotName)
		{
			if (!_slots.TryGetValue(slotName, out var s)) _slots[slotName] = s = new Slot();
			return s;
		}
		// Nothing reads attachments back, so none are kept.
		public void SetAttachment(string slotName, string attachmentName) { }
	}
}

namespace Spine.Unity
{
	public class SkeletonAnimation : MonoBehaviour
	{
		[System.NonSerialized] Spine.AnimationState _state;
		[System.NonSerialized] Skeleton _skeleton;
		public Spine.AnimationState state => _state ?? (_state = new Spine.AnimationState());
		public Skeleton skeleton => _skeleton ?? (_skeleton = new Skeleton());
	}

	public class SkeletonGraphic : Graphic { }
}
