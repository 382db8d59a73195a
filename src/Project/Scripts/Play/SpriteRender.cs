/*
 * Picks the entry of sprites whose name matches the string. With no match the sprite stays as it
 * is; with duplicates the last match wins.
 */
using UnityEngine;

public class SpriteRender : MonoBehaviour {

    public Sprite[] sprites;
    public void SetSprite(string spriteString)
    {
        foreach(Sprite sprite in sprites)
        {
            if(sprite.name == spriteString)
            {
                this.gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
            }
        }
    }
}
