// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons that remember their animations, slots and attachments.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
	public class TrackEntry
	{
		public readonly int TrackIndex;
		public readonly string AnimationName;
		public readonly bool Loop;
		public TrackEntry(int trackIndex, string animationName, bool loop) { TrackIndex = trackIndex; AnimationName = animationName; Loop = loop; }
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => _tracks[trackIndex] = new TrackEntry(trackIndex, animationName, loop);
		// The animation now set on the track, or null.
		public TrackEntry GetCurrent(int trackIndex) => _tracks.TryGetValue(trackIndex, out var e) ? e : null;
		public void ClearTracks() => _tracks.Clear();
	}

	public class Slot
	{
		public readonly string Name;
		public float r = 1, g = 1, b = 1, a = 1;
		public string AttachmentName;
		public Slot(string name) { Name = name; }
	}

	public class Skeleton
	{
		readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();
		// Slots are made on first use; the stand-in has no skeleton data.
		public Slot FindSlot(string slotName)
		{
			if (!_slots.TryGetValue(slotName, out var s)) _slots[slotName] = s = new Slot(slotName);
			return s;
		}
		public void SetAttachment(string slotName, string attachmentName) => FindSlot(slotName).AttachmentName = attachmentName;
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
