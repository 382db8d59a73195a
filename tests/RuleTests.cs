/*
 * Checks the rules of a turn on small levels written by Open: energy and pickups, falling and
 * sliding rocks, switches, gravity, teleports, freezing, bombs and the monsters. Each test walks
 * the miner with Walk and reads cells with At, counted from his starting cell with y growing
 * upwards, so the grid row just above his row is dy 1. Grid rows are given top row first, after
 * the energy line.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules of a turn, on small levels of the tests' own.
public class RuleTests : GameTest
{
	[Fact]
	public void FloorsAndBreakablesCostEnergyGoldCountsOnceAndEmptyEnergySendsTheMinerToSleep()
	{
		// The miner starts with 10 energy. The first RRRR crosses ., B, U and H for 6, leaving 4
		// and clearing B. Walking back LL over those cells costs 1 a cell and finds no gold again,
		// and the last LL brings the energy to 0.
		Play level = Open("10 0 0", "XXXXXXXX", "XP.BUH.X", "XXXXXXXX");
		Tile start = level.player.tile;
		Walk("RRRR");
		Assert.Equal(4, level.gui.currentHealth);
		Assert.True(At(start, 2, 0).Clear);
		Assert.Equal(1, level.gui.collectablesFound);
		Assert.Equal(1, level.gui.collectablesHardFound);
		Walk("LL");
		Assert.Equal(2, level.gui.currentHealth);
		Assert.Equal(1, level.gui.collectablesFound);
		Assert.Equal(1, level.gui.collectablesHardFound);
		Assert.False(level.player.died);
		Walk("LL");
		Assert.Equal(0, level.gui.currentHealth);
		Assert.True(level.player.died);
		// Running out of energy plays a sleep animation, while being crushed plays PlayerDie.
		Assert.StartsWith("PlayerSleep", Animations.CurrentAnim(level.player.animator));
	}

	[Fact]
	public void RocksFallWhenTheCellBelowOpensSlideOffSlantedWallsAndKnockOutMonsters()
	{
		Play level = Open("20 0 0", "XXXXXXXXXX", "XR..R..R.X", "X\\.PB....X", "XXXXXXX..X", "XXXXXXXZ.X", "XXXXXXXXXX");
		Tile start = level.player.tile;
		// The slider rests on the slanted wall \ two columns left of the miner, and the faller
		// rests on the breakable B just right of him.
		Rock slider = At(start, -2, 1).entities.OfType<Rock>().Single(), faller = At(start, 1, 1).entities.OfType<Rock>().Single();
		Assert.Equal(At(start, 1, 1), faller.tile);
		Walk("RRR");
		// RRR breaks B, so the faller drops one row into B's cell, and the slider rolls off the
		// slant one cell right and down, turned -45.
		Assert.Equal(At(start, -1, 0), slider.tile);
		Assert.Equal(-45, slider.targetRotation);
		Assert.Equal(At(start, 1, 0), faller.tile);
		Assert.False(level.player.died);
		// The one monster, Z, stands at the foot of the open column under the third rock; it is
		// expected to be knocked out and removed from level.enemies.
		Assert.Equal(1, level.gui.enemiesKilled);
		Assert.Empty(level.enemies);
	}

	[Fact]
	public void ARockFallingOnTheMinerKillsHim()
	{
		// The rock sits over the breakable B, which sits over the miner: UU breaks B and so opens
		// the cell under the rock.
		Play level = Open("20 0 0", "XXXXX", "X.R.X", "X.B.X", "X.P.X", "XXXXX");
		Walk("UU");
		Assert.True(level.player.died);
		Assert.Equal("PlayerDie", Animations.CurrentAnim(level.player.animator));
	}

	[Fact]
	public void ASwitchOpensTheBarriersOfItsColourOnly()
	{
		// From the miner, the cell marked 1 is at +1, 2 at +3 and 4 at +5. Walking over 1 opens
		// the 2 cell only, and the 4 cell stays shut, so five requested steps end at +4.
		Play level = Open("20 0 0", "XXXXXXXX", "XP1.2.4X", "XXXXXXXX");
		Tile start = level.player.tile;
		Assert.False(At(start, 3, 0).clearForPlayer);
		Walk("RRRRR");
		Assert.True(At(start, 3, 0).clearForPlayer);
		Assert.False(At(start, 5, 0).clearForPlayer);
		Assert.Equal(At(start, 4, 0), level.player.tile);
	}

	[Fact]
	public void AGravitySwitchTurnsGravityAndTheRocksWithIt()
	{
		Play level = Open("20 0 0", "XXXXXXX", "X.....X", "X.....X", "X..R..X", "XXXXXXX", "XPg...X", "XXXXXXX");
		Tile start = level.player.tile;
		// The rock sits two rows above the miner's row, on top of a wall row. The g at +1 turns
		// gravity Up, and the rock rises to the top open row, dy 4.
		Rock rock = At(start, 2, 2).entities.OfType<Rock>().Single();
		Walk("RRRR");
		Assert.Equal(Direction.Up, level.Gravity);
		Assert.Equal(Direction.Up, rock.direction);
		Assert.Equal(At(start, 2, 4), rock.tile);
	}

	[Fact]
	public void GravityTilesAndTeleportsMoveRocks()
	{
		Play level = Open("20 0 0", "XXXXXXXXX", "X.R...R.X", "X.►...T.X", "XXXXXXX.X", "XT......X", "XXXXXXXXX", "XP......X", "XXXXXXXXX");
		Tile start = level.player.tile;
		// sent rests on the ► cell and teleported on the upper T. They are expected to end at
		// (6,4), the last open cell of that row, and at (0,2), the lower T's cell.
		Rock sent = At(start, 1, 5).entities.OfType<Rock>().Single(), teleported = At(start, 5, 5).entities.OfType<Rock>().Single();
		Walk("RRRRRR");
		Assert.Equal(At(start, 6, 4), sent.tile);
		Assert.Equal(At(start, 0, 2), teleported.tile);
	}

	[Fact]
	public void FreezeStopsTheRocksUntilWalkedAgain()
	{
		Play level = Open("20 0 0", "XXXXXXXX", "X...R..X", "XPF.B..X", "XXXXXXXX");
		Tile start = level.player.tile;
		// The rock sits above B at +3. The F at +1 freezes rocks, so breaking B leaves the rock in
		// place; walking back over F unfreezes it, and it falls into B's cell.
		Rock rock = At(start, 3, 1).entities.OfType<Rock>().Single();
		Walk("RRRR");
		Assert.True(RockAI.frozen);
		Assert.Equal(At(start, 3, 1), rock.tile);
		Walk("LLLL");
		Assert.False(RockAI.frozen);
		Assert.Contains(rock, At(start, 3, 0).entities);
	}

	[Fact]
	public void ABombGoesOffAfterItsCountdownBreakingWallsAndBlocksAndSettingOffTheBombBeside()
	{
		// The bombs + are at +3 in the miner's row and right above it. The cells on either side of
		// the upper one, = and B, must end up cleared, and the miner, who has walked on past them,
		// survives.
		Play level = Open("30 0 0", "XXXXXXXXXXXXX", "XXX=+BXXXXXXX", "XP..+.......X", "XXXXXXXXXXXXX");
		Tile start = level.player.tile;
		Walk("RRRRRRRRRR");
		Assert.True(((Bomb)At(start, 3, 0)).Exploded);
		Assert.True(((Bomb)At(start, 3, 1)).Exploded);
		Assert.True(At(start, 2, 1).Clear);
		Assert.True(At(start, 4, 1).Clear);
		Assert.False(level.player.died);
	}

	[Fact]
	public void AZombieChasesOnceThePathEntersItsTerritoryAndKillsOnContact()
	{
		Play level = Open("20 0 0", "XXXXXXXXXX", "XP......ZX", "XXXXXXXXXX");
		Zombie zombie = level.zombies.Single();
		Tile home = zombie.tile;
		// Two steps keep the path outside the zombie's territory, so it stays home; four more
		// bring the path in, and the zombie chases and reaches the miner.
		Walk("RR");
		Assert.Equal(home, zombie.tile);
		Assert.False(zombie.chasing);
		Walk("RRRR");
		Assert.True(zombie.chasing);
		Assert.True(level.player.died);
	}

	[Fact]
	public void WalkersBounceBetweenWallsAndCrawlersFollowTheWalls()
	{
		// Walker W and crawler C sit in rows walled off from the miner's row, so RR only lets two
		// turns pass for them.
		Play level = Open("20 0 0", "XXXXXXXXXX", "XW..XC..XX", "XXXXX...XX", "XXXXXXXXXX", "XP.......X", "XXXXXXXXXX");
		Walker walker = level.walkers.Single();
		Crawler crawler = level.crawlers.Single();
		Tile walkerHome = walker.tile, crawlerHome = crawler.tile;
		Walk("RR");
		// After two turns the walker faces Left, one cell right of home.
		Assert.Equal(Direction.Left, walker.direction);
		Assert.Contains(walker, At(walkerHome, 1, 0).entities);
		Assert.NotEqual(crawlerHome, crawler.tile);
		// After moving, the crawler keeps a solid cell on its path's side.
		Assert.True(level.GetTile(crawler.tile.transform.position, crawler.path.side).solid);
	}
}
