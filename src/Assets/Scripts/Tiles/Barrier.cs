/*
 * A barrier tile that marks itself as not clear, then in Start picks its color and the sprite on
 * its first child from the tile's character.
 */
using UnityEngine;

public class Barrier : Tile
{
    public Sprite barrierRed,barrierPurple, barrierYellow;

    public BarrierColor barrierColor { get; set; }

	protected override void Awake()
	{
		base.Awake();
		// Assigned after base.Awake so the base setup cannot override these false values.
		Clear = false;
		clearForPlayer = false;
	}

    protected override void Start()
    {
        base.Start();

        // '2' and '3' both give red, '4' purple, '6' yellow, and any other character falls back to
        // red; child 0 must exist and carry a SpriteRenderer.
        switch (character)
        {
            case '2':
                barrierColor = BarrierColor.Red;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = barrierRed;
                break;

            case '3':
                barrierColor = BarrierColor.Red;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = barrierRed;
                break;

            case '4':
                barrierColor = BarrierColor.Purple;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = barrierPurple;
                break;

            case '6':
                barrierColor = BarrierColor.Yellow;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = barrierYellow;
                break;

            default:
                barrierColor = BarrierColor.Red;
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = barrierRed;
                break;

        }
    }

}
