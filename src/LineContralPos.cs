/*
 * Marks one path point; its contralId orders HeadContral's moves.
 */
using UnityEngine;

public class LineContralPos : MonoBehaviour
{
    public int contralId;

    void Start()
    {
    }
}
