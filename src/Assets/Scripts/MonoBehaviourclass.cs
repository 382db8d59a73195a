/*
 * Empty MonoBehaviour subclass that declares no fields or behaviour of its own.
 */
using UnityEngine;

public class MonoBehaviourclass : MonoBehaviour {
}
