/*
 * Marker component: audio sources carrying it keep their pitch during time slow.
 */
using UnityEngine;

public class IgnorePitchChange : MonoBehaviour { }
