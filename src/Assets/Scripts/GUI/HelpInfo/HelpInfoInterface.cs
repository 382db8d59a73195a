/*
 * Builds a two-panel help screen: a paged tutorial that plays numbered Animator states with
 * matching captions, and a grid of info cards generated from the game's object prefabs. Update
 * initialises each panel lazily the first time it becomes active, then refreshes the next and
 * previous buttons every frame while the tutorial panel is shown. Next and Previous move a 1-based
 * page index and call UpdateHelpSubject, which plays the clip and sets the texts.
 * InitializeObjectsInfo reads GameManager's prefab list and card template once, fills one card per
 * prefab, and destroys the temporary instances it used.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpInfoInterface : MonoBehaviour {

	/// <summary>
	/// 1-based tutorial page; valid pages run from 1 to maxIndex.
	/// </summary>
	int currentIndex;
	/// <summary>
	/// Number of consecutive "AnimationN" states found by InitializeHelp, counting from 1.
	/// </summary>
	int maxIndex;

	/// <summary>
	/// These three keep the values UpdateHelpSubject last set, so a page without its own case
	/// reuses the previous page's texts.
	/// </summary>
	string subjectAnimation_Name;
	string subjectText_Text;
	string subjectTitle_Text;

	/// <summary>
	/// Set once InitializeHelp has run, so the clip count and reset to page 1 happen only on first
	/// activation.
	/// </summary>
	bool helpInfoInitialized = false;

	public GameObject helpSubject;
	public GameObject nextButton;
	public GameObject previousButton;

	public Animator subjectAnimator;

	public Text subjectText;
	public Text subjectTitle;

	/// <summary>
	/// Guards InitializeObjectsInfo so the card grid is filled once, not once per activation.
	/// </summary>
	bool objectInfoInitialized = false;

	/// <summary>
	/// Card template taken from GameManager.go_objectinformation and cloned for each listed prefab.
	/// </summary>
	GameObject objectInformation;

	public GameObject objectList;
	public GameObject objectGrid;

	/// <summary>
	/// Both panels may be inactive at scene start, so setup waits for the first frame each one is
	/// visible.
	/// </summary>
	void Update(){
		if (helpSubject.activeSelf && !helpInfoInitialized) {
			InitializeHelp ();
		}

		if (objectList.activeSelf && !objectInfoInitialized) {
			InitializeObjectsInfo ();
		}

		// The buttons' states are recomputed every frame rather than on page change, so they also
		// follow Switch.
		if (helpSubject.activeSelf) {
			// On the last page the next button is disabled and its "Image" child hidden; for
			// example, with 4 clips this happens at index 4.
			if (currentIndex == maxIndex) {
				nextButton.GetComponent<Button> ().interactable = false;
				nextButton.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
			} else {
				nextButton.GetComponent<Button> ().interactable = true;
				nextButton.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
			}

			// Page 1 is the lower bound, so there the previous button and its arrow image are
			// disabled.
			if (currentIndex == 1) {
				previousButton.GetComponent<Button> ().interactable = false;
				previousButton.transform.FindChild ("Image").GetComponent<Image> ().enabled = false;
			} else {
				previousButton.GetComponent<Button> ().interactable = true;
				previousButton.transform.FindChild ("Image").GetComponent<Image> ().enabled = true;
			}
		}
	}

	/// <summary>
	/// The guard keeps the index inside 1..maxIndex even if the button is clicked while disabled.
	/// </summary>
	public void Next(){
		if (currentIndex < maxIndex) {
			currentIndex++;
			UpdateHelpSubject ();
		}
	}

	public void Previous(){
		if (currentIndex > 1) {
			currentIndex--;
			UpdateHelpSubject ();
		}
	}

	/// <summary>
	/// Toggles the two panels so that exactly one of them is active afterwards.
	/// </summary>
	public void Switch(){
		if (objectList.activeSelf) {
			objectList.SetActive (false);
			helpSubject.SetActive (true);
		} else {
			objectList.SetActive (true);
			helpSubject.SetActive (false);
		}
	}

	/// <summary>
	/// Counts states by probing names in order; with Animation1 to Animation4 present and
	/// Animation5 missing, maxIndex ends at 4.
	/// </summary>
	void InitializeHelp(){
		currentIndex = 1;
		maxIndex = 0;
		while (Animations.Exists (subjectAnimator, "Animation" + (maxIndex + 1))) {
			maxIndex++;
		}

		// Animator.speed multiplies playback, so clips run at 3.5% of normal speed.
		subjectAnimator.speed = 0.035f;

		UpdateHelpSubject ();
		helpInfoInitialized = true;
	}

	/// <summary>
	/// For each prefab it clones the card template under objectGrid, creates a temporary instance
	/// to read its components, fills the card's title, image, stats and description, and then
	/// destroys the instance.
	/// </summary>
	void InitializeObjectsInfo(){
		objectInformation = GameManager.go_objectinformation;

		int check = 0;

		// The check counter tracks GameManager.tile_wall: its first occurrence keeps its own name
		// and sprite, the second becomes "LeftAngle", and a third or later gets neither branch
		// because check is already 2.
		foreach (GameObject go in GameManager.helpInfoListObjects) {
			GameObject newInfo = Instantiate (objectInformation);
			newInfo.transform.SetParent (objectGrid.transform, false);
			GameObject newObject = Instantiate (go);

			newInfo.transform.FindChild("Title").GetComponent<Text>().text = go.name;

			// A sprite on the first child is preferred; the root's SpriteRenderer is used only
			// when there are no children or the first child has none.
			if (newObject.transform.childCount > 0 && newObject.transform.GetChild (0).GetComponent<SpriteRenderer> ()) {
				newInfo.transform.FindChild("Image").GetComponent<Image>().sprite = newObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite;
			} else {
				newInfo.transform.FindChild("Image").GetComponent<Image>().sprite = newObject.GetComponent<SpriteRenderer> ().sprite;
			}

			if(go.Equals(GameManager.tile_wall)){
				if(check == 1){
					newInfo.transform.FindChild("Image").GetComponent<Image>().sprite = GameManager.sprite_leftAngle;
					newInfo.transform.FindChild("Title").GetComponent<Text>().text = "LeftAngle";
					check++;
				} else if(check == 0){
					check++;
				}
			}

			// This runs after any LeftAngle swap, so the card is sized to the sprite it finally
			// shows.
			newInfo.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();


			// Objects with a Tile get real stats; objects with only an Entity get "N/A"; objects
			// with neither keep whatever the template's stat fields already contain.
			if (newObject.GetComponent<Tile> ()) {
				// A positive score wins; otherwise defaultScore is shown, e.g. score 0 with
				// defaultScore 5 displays "5".
				if (newObject.GetComponent<Tile> ().score > 0) {
					newInfo.transform.FindChild ("Score").FindChild ("Value").GetComponent<Text> ().text = newObject.GetComponent<Tile> ().score.ToString ();
				} else {
					newInfo.transform.FindChild ("Score").FindChild ("Value").GetComponent<Text> ().text = newObject.GetComponent<Tile> ().defaultScore.ToString ();
				}

				// Breakable is tested before BreakableWall, so an object with both components
				// shows plain "Yes".
				if (newObject.GetComponent<Breakable> ()) {
					newInfo.transform.FindChild ("Breakable").FindChild ("Value").GetComponent<Text> ().text = "Yes";
				} else if (newObject.GetComponent<BreakableWall>()) {
					newInfo.transform.FindChild ("Breakable").FindChild ("Value").GetComponent<Text> ().text = "Yes (only by bomb)";
				} else {
					newInfo.transform.FindChild ("Breakable").FindChild ("Value").GetComponent<Text> ().text = "No";
				}

				if (newObject.GetComponent<Rock> ()) {
					newInfo.transform.FindChild ("Can Fall").FindChild ("Value").GetComponent<Text> ().text = "Yes";
				} else {
					newInfo.transform.FindChild ("Can Fall").FindChild ("Value").GetComponent<Text> ().text = "No";
				}


			} else if(newObject.GetComponent<Entity>()){
				newInfo.transform.FindChild ("Score").FindChild ("Value").GetComponent<Text> ().text = "N/A";
				newInfo.transform.FindChild ("Breakable").FindChild ("Value").GetComponent<Text> ().text = "N/A";
				newInfo.transform.FindChild ("Can Fall").FindChild ("Value").GetComponent<Text> ().text = "N/A";

			}

			string info = string.Empty;
			// The description is chosen by the card's displayed title, which is the prefab name or
			// "LeftAngle" after the wall swap; unmatched titles get the default text.
			switch(newInfo.transform.FindChild("Title").GetComponent<Text>().text){
				case "Barrier":
					info = "This object can hold a rock and disappears when you walk over a Switch tile. You can not walk trough this object";
					break;
				case "Breakable":
					info = "This object can be broken by the player, but this results in a decrement in score.";
					break;
				case "Floor":
					info = "This object (should be invisible) is what you are walking on, this results in the smallest decrement in score.";
					break;
				case "Goal":
					info = "This object is your end goal. When the player reaches this tile you won the level and can continue to the next level.";
					break;
				case "Powerup":
					info = "When you walk over this object you will get bonus points. The amount of points depends on the type of Collectable (it should not be called \"Powerup\").";
					break;
				case "Switch":
					info = "When you walk over this object the Barriers in the level will disappear. Note that any rocks on top of the barriers will fall down.";
					break;
				case "Wall":
					info = "You can not walk trough this object. This object is meant to show you the boundaries of the level.";
					break;
				case "LeftAngle":
					info = "Any rock that falls on a angled \"wall\" will follow that angle. (There is also a Right Angle object).";
					break;
				case "Zombie":
					info = "This guy will hunt you down when you get near it and eventually kill you when you touch him.";
					break;
				case "Rock":
					info = "This is a rock that falls down due to gravity. When this rock hits you you are dead.";
					break;
				case "gSwitch":
					info = "This switch will change the gravity direction in the opposite. You can walk over this to activate it.";
					break;
				case "Teleport":
					info = "Whenever a rock falls on this object, the rock will be teleported to the second teleporter in the level.";
					break;
				case "gTile":
					info = "Whenever a rock falls on this object, the rock will constantly move in the direction displayed by a arrow on the object. When the rock hits a wall his \"normal\" gravity will come back and he will fall down.";
					break;
				case "Freeze":
					info = "If you walk over this object all the rocks in the level will be frozen, that means they won't move untill you walk over a freeze object again.";
					break;
				case "Ball":
					info = "This is an enemy that bounces up and down, when the player touches this ball the player will die.";
					break;
				case "Bomb":
					info = "When the player walks over this object the bomb wil be activated and will blow up after 5 moves and will destroy \"Breakable\" Walls.";
					break;
				case "BreakableWall":
					info = "These walls can only be destroyed by bombs. If the player touches these walls the player will die.";
					break;
				default:
					info = "No description availeable yet..";
					break;
			}
			newInfo.transform.FindChild("Description").FindChild("Text").GetComponent<Text>().text = info;

			// Only the temporary instance is destroyed; the card stays in the grid.
			Destroy (newObject);
		}

		objectInfoInitialized = true;
	}

	/// <summary>
	/// Plays the state "Animation" + currentIndex; pages 1 to 4 have their own title and text.
	/// </summary>
	void UpdateHelpSubject () {
		subjectAnimation_Name = "Animation" + currentIndex;

		switch (currentIndex) {
		case 1:
			subjectTitle_Text = "Breakable Blocks";
			subjectText_Text = "There are some blocks that you can break and walk trough. All you have to do is walk over the blocks and the player will destroy them.";
			break;
		case 2:
			subjectTitle_Text = "Falling Rocks (single)";
			subjectText_Text = "There is a special kind of rock that you can't break trough. These rocks will fall down when there is no solid object underneath them to hold them.";
			break;
		case 3:
			subjectTitle_Text = "Falling Rocks (multiple)";
			subjectText_Text = "The player can't hold 2 rocks that are on top of eachother, because that is too heavy for him. So when you find yourself in this scenario, you will die.";
			break;
		case 4:
			subjectTitle_Text = "Enemies (Zombie)";
			subjectText_Text = "There are zombies wandering around in some levels. If you get close to them, they will start chasing you. Whenever you hit a zombie you will die.";
			break;
		// Indexes above 4 still play their clip but keep the previous page's title and text.
		default:
			break;
		}

		// An exception from playing or from setting the texts is caught and sent to Logger.Log
		// with the page index, so a bad page does not stop the panel.
		try{
			subjectAnimator.Play (subjectAnimation_Name);
			subjectText.text = subjectText_Text;
			subjectTitle.text = subjectTitle_Text;
		} catch(System.Exception e){
			Logger.Log ("Error on index " + currentIndex + ", " + e.Message, "log");
		}
	}
}
