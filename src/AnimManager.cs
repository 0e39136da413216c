/*
 * Holds the single queue that game code fills with Anim steps. The manager is created on first
 * access and kept for the rest of the process.
 */
using System.Collections.Generic;

public class AnimManager {

    private static AnimManager _singleInstance = null;

    public static AnimManager SingleInstance {
        get {
            if (_singleInstance == null) {
                _singleInstance = new AnimManager();
            }
            return _singleInstance;
        }
    }

    /// <summary>Run in order by Main's Update.</summary>
    public Queue<Anim> AnimQueue = new Queue<Anim>();
}
