/*
 * The player's booster list, saved with the user data and seeded by GameData.
 */
using System.Collections.Generic;

public class GameBoosters {
    public List<Booster> BoosterList = new List<Booster>();
}
