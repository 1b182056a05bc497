/*
 * Holds a single public integer, button, and no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class MissionButton : MonoBehaviour
{
    public int button;
}
