/*
 * Defines the level goals a play can meet. Each nested kind gives a fixed identifier, a display
 * text with line breaks, and a priority from 0 to 4 that differs between kinds. Each also gives a
 * test that reads counters from the Play and its gui. The successful and successfulBackup flags
 * are plain stored values that these classes never set themselves.
 */
using UnityEngine;

public abstract class Achievement {

    public abstract string identifier { get; }
    public abstract string text { get; }
    public abstract int priority { get; }

    public abstract bool successful { get; set; }
	public abstract bool successfulBackup { get; set; }

    public abstract bool AchievementSucceeded(Play play);

    public class KillAllEnemies : Achievement {

        public int amountOfEnemies;

        public override string identifier { 
            get { 
                return "kill"; 
            }
        }

        public override string text {
            get { 
                return "Knock out\nall monsters";
            }
        }

        public override int priority {
            get {
                return 1;
            }
        }

        public override bool successful { get; set; }
        public override bool successfulBackup { get; set; }

        public override bool AchievementSucceeded(Play play) {
            // Succeeds only when the knocked-out count equals amountOfEnemies exactly, so with
            // amountOfEnemies at 0 it never succeeds.
            return play.gui.enemiesKilled == amountOfEnemies && amountOfEnemies != 0;
        }
    }

    public class SaveEnergy : Achievement {

        public int maximumEnergy;
        public int minimalEnergy;

        /// <summary>
        /// SaveEnergy is the only goal built with a constructor; the others get their counts
        /// through public fields.
        /// </summary>
        public SaveEnergy(int maximumEnergy, int minimalEnergy) {
            this.maximumEnergy = maximumEnergy;
            this.minimalEnergy = minimalEnergy;
        }

        public override string identifier {
            get {
                return "energy";
            }
        }

        public override string text {
            get {
                // The shown target is the difference, so maximumEnergy 10 and minimalEnergy 3
                // reads as finishing with 7 energy.
                return "Finish with\n" + (maximumEnergy - minimalEnergy) + " energy";
            }
        }

        public override int priority {
            get {
                return 0;
            }
        }

        public override bool successful { get; set; }
        public override bool successfulBackup { get; set; }

        public override bool AchievementSucceeded(Play play) {
            // minimalEnergy is the most energy that may be spent: with MaxHealth 10 and
            // minimalEnergy 3, a currentHealth of 7 or more passes and 6 fails.
            return play.MaxHealth - play.gui.currentHealth <= minimalEnergy;
        }
    }

    public class DoPathOnce : Achievement {
        public override string identifier {
            get {
                return "path";
            }
        }

        public override string text {
            get {
                return "In one go";
            }
        }

        public override int priority {
            get {
                return 2;
            }
        }

        public override bool successful { get; set; }
        public override bool successfulBackup { get; set; }

        public override bool AchievementSucceeded(Play play) {
            // Drawing the path zero times or once counts as success, and a second drawing fails
            // it.
            return play.amountOfTimesPathDrawn <= 1;
        }
    }

    public class CollectItems : Achievement {

        public int amountOfCollectables;

        public override string identifier {
            get {
                return "collect";
            }
        }

        public override string text {
            get {
                return "Collect all\ngold";
            }
        }

        public override int priority {
            get {
                return 3;
            }
        }

        public override bool successful { get; set; }
        public override bool successfulBackup { get; set; }

        public override bool AchievementSucceeded(Play play) {
            // As with the enemy goal, an amountOfCollectables of 0 never succeeds, and the found
            // count must match exactly, so exceeding it also fails.
            return play.gui.collectablesFound == amountOfCollectables && amountOfCollectables != 0;
        }
    }

    public class CollectItemsHard : Achievement {

        public int amountOfCollectables;

        public override string identifier {
            get {
                return "collectHard";
            }
        }

        public override string text {
            get {
                return "Collect all\ndiamonds";
            }
        }

        public override int priority {
            get {
                return 4;
            }
        }

        public override bool successful { get; set; }
        public override bool successfulBackup { get; set; }

        public override bool AchievementSucceeded(Play play) {
            // Same rule as CollectItems but against the separate hard-collectable counter, so gold
            // and diamonds are tracked apart.
            return play.gui.collectablesHardFound == amountOfCollectables && amountOfCollectables != 0;
        }
    }
}
