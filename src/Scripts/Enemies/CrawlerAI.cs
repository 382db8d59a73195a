/*
 * Picks the next move for each crawler without a target. An outer-corner wrap spans two calls: the
 * first goes toward the tile straight ahead with arcTarget 0.5, and once Entity.Update finishes
 * that half, the next goes toward the end tile with arcTarget 1. Otherwise candidates are tried in
 * the favoured order, and the first passable one sets path, target and targetRotation. If none
 * passes, the crawler stays idle until a later call.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class CrawlerAI 
{

    public static void Apply(Play level)
    {
        foreach (var crawler in level.crawlers.Where(x => x.target == null))
        {
            // 0.5 means only the first half of an arc is done, so just the target changes.
            if (crawler.arcTarget == 0.5f)
            {
                crawler.arcTarget = 1f;
                crawler.UpdateTarget(crawler.arcTargetTile);
            }
            else
            {
                crawler.arc = false;
                crawler.arcDistance = 0f;

                var paths = new List<CrawlPath>();

                // Favoured turn first, then straight, then the other turn; with any other
                // favoDirection the list stays empty.
                if (crawler.favoDirection == Direction.Right)
                {
                    paths.Add(crawler.GoRight());
                    paths.Add(crawler.GoForward());
                    paths.Add(crawler.GoLeft());
                }
                else if (crawler.favoDirection == Direction.Left)
                {
                    paths.Add(crawler.GoLeft());
                    paths.Add(crawler.GoForward());
                    paths.Add(crawler.GoRight());
                }

                foreach (var path in paths)
                {
                    crawler.arcTargetTile = level.GetTile(crawler.transform.position + new Vector3(path.nextTile.x, path.nextTile.y));
                    // Read before path is replaced, so this is the tile one step along the old
                    // heading, the corner a wrap sweeps past.
                    crawler.arcBetweenTile = level.GetTile(crawler.transform.position, crawler.path.direction);

                    if (crawler.ValidTarget(crawler.arcTargetTile, false))
                    {
                        // Straight steps and in-place turns need only their target; a diagonal
                        // wrap, magnitude about 1.41, also needs the passed tile.
                        if (path.nextTile.magnitude <= 1 || crawler.ValidTarget(crawler.arcBetweenTile, false))
                        {
                            Animations.Animate(crawler.animator, "CrawlerWalk");

                            if (path.nextTile.magnitude > 1)
                            {
                                // Example: heading Right on a floor and wrapping to (1,-1) gives
                                // deltaX (1,0) and deltaY (0,-1). The center is then the tile
                                // below, and deltaY becomes (0,1), the vector from center to the
                                // start; Entity.Update slerps between them along a quarter circle.
                                crawler.deltaX = new Vector3((crawler.arcTargetTile.transform.position - crawler.tile.transform.position).x, 0);
                                crawler.deltaY = new Vector3(0, (crawler.arcTargetTile.transform.position - crawler.tile.transform.position).y);

                                if (crawler.path.direction == Direction.Left || crawler.path.direction == Direction.Right)
                                {
                                    crawler.center = crawler.tile.transform.position + crawler.deltaY;
                                    crawler.deltaY = -crawler.deltaY;
                                }
                                else if (crawler.path.direction == Direction.Up || crawler.path.direction == Direction.Down)
                                {
                                    crawler.center = crawler.tile.transform.position + crawler.deltaX;
                                    crawler.deltaX = -crawler.deltaX;
                                }

                                crawler.arc = true;
                                crawler.arcTarget = 0.5f;
                                crawler.UpdateTarget(crawler.arcBetweenTile);
                                crawler.arcStartTile = crawler.tile;
                            }
                            else
                            {
                                crawler.arc = false;
                                crawler.UpdateTarget(crawler.arcTargetTile);
                            }

                            crawler.path = path;
                            crawler.targetRotation = crawler.GetRotation();

                            break;
                        }
                    }
                }
            }
        }
    }

}
