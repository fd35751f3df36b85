// Stand-in for Bones2D: an Armature that plays through its Animator and remembers the texture put on each sprite mesh.
using System.Collections.Generic;
using UnityEngine;

namespace Bones2D
{
	public class Armature : MonoBehaviour
	{
		[SerializeField] Animator _animator;
		public readonly Dictionary<string, Texture2D> meshTextures = new Dictionary<string, Texture2D>();

		// The Animator on the same object, added if there is none.
		public Animator animator
		{
			get
			{
				if (_animator == null && (_animator = GetComponent<Animator>()) == null) _animator = gameObject.AddComponent<Animator>();
				return _animator;
			}
		}

		public void ChangeSpriteMesh(string spriteMeshName, Texture2D texture, Material mat = null, bool useMaterialBlock = true)
			=> meshTextures[spriteMeshName] = texture;
	}
}
