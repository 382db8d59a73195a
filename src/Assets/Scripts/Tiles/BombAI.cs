/*
 * Advances each primed, unexploded bomb once per turn. While its countdown turn lies ahead it
 * plays the matching countdown frame and a beep, and on or after that turn it explodes.
 */
using UnityEngine;

public static class BombAI
{
    public static void Apply(Play level)
    {
        foreach( Bomb bomb in level.bombs )
        {   
            if( bomb.Primed && !bomb.Exploded )
            {
                if (bomb.Countdown > level.Turn)
                {
                    // The frame counts up as time runs out: with countdown 14, turn 11 gives
                    // "Bomb1" and turn 13 gives "Bomb3".
                    Animations.Animate(bomb.foreground.GetComponent<Animator>(), "Bomb" + (4 - (bomb.Countdown - level.Turn)));
                    Audio.PlaySound(GameManager.sfx_bombbeep);
                }
                else
                {
                    bomb.Explode();
                }
            }
        }
    }
}
