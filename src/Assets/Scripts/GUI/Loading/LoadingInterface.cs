/*
 * A MonoBehaviour with no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingInterface : MonoBehaviour {
}
