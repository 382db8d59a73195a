/*
 * Unity component whose Start runs GameManager.Initialize and which holds a public helpSubject
 * reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpInfo : MonoBehaviour
{

    #region variables
    public GameObject helpSubject;
    #endregion variables

    // Use this for initialization
    void Start()
    {
        GameManager.Initialize();

    }
}
