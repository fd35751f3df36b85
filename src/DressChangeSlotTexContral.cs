using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a Spine model and keeps the texture each slot is dressed in.
/// </summary>
public class DressChangeSlotTexContral : MonoBehaviour
{
    public Dictionary<string, Texture2D> slotSkins = new Dictionary<string, Texture2D>();

    public void changeSlotSkin(string slotName, Texture2D tex) {
        slotSkins[slotName] = tex;
    }
}
