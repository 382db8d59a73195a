/*
 * Shared enemy behaviour: it sets a score, finds the player and can tint the sprite at start,
 * decides which tiles an enemy may enter, orders follow candidates, and on death unregisters
 * itself from its tile and the level before destroying its object.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Enemy : Entity 
{
    private bool applyRandomColor = false;
    public bool chasing, chasingPrevious;

    protected override void Awake()
    {
        score = 100;
    }

    protected override void Start()
    {
        base.Start();

        player = FindObjectOfType<Player>();
        applyFacing = true;

        if (applyRandomColor == true)
        {
            GetComponent<SpriteRenderer>().color = new Color(Play.Random.Next(90, 100) / 100f, Play.Random.Next(80, 100) / 100f, Play.Random.Next(30, 100) / 100f);
            GetComponent<SpriteRenderer>().color *= (Play.Random.Next(40, 100) / 100f);
            // Multiplying a Color also scales alpha, so alpha is reset to fully opaque here.
            GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g, GetComponent<SpriteRenderer>().color.b, 1f);
        }
    }

    /// <summary>
    /// A tile is rejected if it is solid, neither clearing nor Clear, holds a rock that is not
    /// falling, or, when evadeEnemies is set, holds any Enemy.
    /// </summary>
    public virtual bool ValidTarget(Tile target, bool evadeEnemies = true)
    {
        if (target.solid == true)
            return false;

        if (target.clearing == false && target.Clear == false)
            return false;

        if (target.entities.OfType<Rock>().Where(x => x.falling == false).Any())
            return false;

        if (evadeEnemies == true && target.entities.OfType<Enemy>().Any())
            return false;

        return true;
    }

    public class FollowComparer : IComparer<Priority>
    {
        private Player player;

        public FollowComparer(Player player)
        {
            this.player = player;
        }

        /// <summary>
        /// Priorities with larger distance sort first; for example, distance 5 comes before 3. Ties
        /// go to the target nearer the player's previous position.
        /// </summary>
        int IComparer<Priority>.Compare(Priority a, Priority b)
        {
            if (a.distance > b.distance)
                return -1;
            else if (a.distance < b.distance)
                return 1;

            return Vector3.Distance(player.prevPosition, a.target.transform.position).CompareTo(Vector3.Distance(player.prevPosition, b.target.transform.position));
        }
    }

    /// <summary>
    /// The moving-entity count is adjusted before the enemy leaves the tile, level and
    /// type-specific lists.
    /// </summary>
    public override void Die(bool alt = false)
    {
        Audio.PlaySound(GameManager.sfx_enemydie);
        gui.enemiesKilled += 1;

        if (target != null)
        {
            level.DecreaseMovingEntities(this);
        }

        if ((this is Crawler) && (hitBoxTarget != target))
        {
            level.IncreaseMovingEntities(this);
        }

        gameObject.SetActive(false);

        tile.entities.Remove(this);
        level.enemies.Remove(this);
        level.entities.Remove(this);

        if (this is Zombie)
        {
            level.zombies.Remove(this as Zombie);
        }

        if (this is Walker)
        {
            level.walkers.Remove(this as Walker);
        }

        if (this is Crawler)
        {
            level.crawlers.Remove(this as Crawler);
        }

        Destroy(gameObject);
    }
}
