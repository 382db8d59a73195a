using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour 
{
    public Button moveLeft;
    public Button moveRight;

    public Image slide;
    public Text pageNumber;
    public Sprite[] slides;
    int currentSlide;

    /// <summary>
    /// Loads the slides located in Resources/Tutorial/identifier/
    /// </summary>
    /// <param name="identifier">The filename of the folder with tutorial slides</param>
    public void Initialize(string identifier)
    {
        slides = Resources.LoadAll<Sprite>(string.Format("Tutorial/{0}/", identifier));
    }
    public void InitializeAll()
    {
        slides = Resources.LoadAll<Sprite>("Tutorial");
    }

    /// <summary>
    /// Moves the tutorial to a new slide.
    /// </summary>
    /// <param name="modifier">The number of slides to move, can be negative</param>
    public void MoveToSlide(int modifier)
    {
        currentSlide = Mathf.Clamp(currentSlide + modifier, 0, slides.Length - 1);
        UpdateCurrentSlide();
    }

    void OnEnable()
    {
        currentSlide = 0;
        UpdateCurrentSlide();
    }
    void UpdateCurrentSlide()
    {
        slide.sprite = slides[currentSlide];
        pageNumber.text = string.Format("{0} / {1}", currentSlide + 1, slides.Length);

        // Buttons interactability. 
        if ((currentSlide == 0 && moveLeft.interactable) || (currentSlide != 0 && !moveLeft.interactable))
            moveLeft.interactable = !moveLeft.interactable;

        if ((currentSlide == slides.Length - 1 && moveRight.interactable) || (currentSlide != slides.Length - 1 && !moveRight.interactable))
            moveRight.interactable = !moveRight.interactable;
    }
}
