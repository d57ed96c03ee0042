/*
 * Keeps one Hashtable per integer key. Reading an unknown key returns null instead of throwing,
 * and writing adds the key or replaces its value.
 */
using System.Collections.Generic;
using System.Collections;

public class MatchStats
{
    private Dictionary<int, Hashtable> PlayerMatchStats;

    public MatchStats()
    {
        PlayerMatchStats = new Dictionary<int, Hashtable>();
    }

    //add or update person
    public Hashtable this[int index]
    {
        get
        {
            Hashtable ret;
            if (PlayerMatchStats.TryGetValue(index, out ret))
            {
                return ret;
            }
            return null;
        }
        set
        {
            if (PlayerMatchStats.ContainsKey(index))
            {
                PlayerMatchStats[index] = value;
            }
            else
            {
                PlayerMatchStats.Add(index, value);
            }
        }
    }
}
