/*
 * Maps the player's progression level to a generation, using a level table loaded from the
 * resource data/player_gen when the lazily built singleton is constructed. PlayerCurrentGen
 * recomputes the answer on each read, and the string helpers turn names such as "g ii" into
 * generation values to compare with it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerGeneration
{
    private static PlayerGeneration m_instance;
    private eGenerationType m_playerCurrentGen = eGenerationType.G_I;

    private Dictionary<int, eGenerationType> m_data = new Dictionary<int, eGenerationType>();

    private PlayerGeneration()
    {
        ReadCurrentGeneration();
    }

    public static PlayerGeneration Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PlayerGeneration();
            }
            return m_instance;
        }
    }

    public eGenerationType PlayerCurrentGen
    {
        get
        {
            // Returns the value of the first entry, in dictionary enumeration order, whose level
            // is at or above the player's level, and otherwise G_I. Example: with entries 10 → G_I
            // and 20 → G_II, level 15 gives G_II and level 25 gives G_I.
            foreach (KeyValuePair<int, eGenerationType> item in m_data)
            {
                if (PlayerProgression.Instance.CurrentProgressionLevel <= item.Key)
                {
                    m_playerCurrentGen = item.Value;                    
                    return m_playerCurrentGen;
                }
            }

            m_playerCurrentGen = eGenerationType.G_I;
            return m_playerCurrentGen;            
        }
    }

    public void ReadCurrentGeneration()
    {        
		TextAsset textAsset = (TextAsset) Resources.Load("data/player_gen");
        string[] objData = textAsset.text.Split('\n');

        foreach (string line in objData)
        {
            if (line.Contains("#") || string.IsNullOrEmpty(line.Trim()))
            {
                continue; 
            }
            
            string[] list = line.Split(',');
            // Rows are level, generation; a repeated level makes Dictionary.Add throw, as would a
            // second call of this method on the same instance.
            int level = int.Parse(list[0].Trim());
            eGenerationType gen = (eGenerationType)Enum.Parse(typeof(eGenerationType), list[1].ToUpper().Trim());
            m_data.Add(level, gen);                                
        }
    }

    // Checks robot's generation
    public bool CheckRobotsGeneration(string robotGen, char ch = ' ')
    {
        // The separator becomes an underscore and the text is upper-cased, so "g ii" with the
        // default space becomes G_II.
        string genType = robotGen.Replace(ch, '_').ToUpper();
        eGenerationType gen = (eGenerationType)Enum.Parse(typeof(eGenerationType), genType);
        // Compares by enum order: true when the player's generation is the same as or later than
        // the robot's.
        if (PlayerCurrentGen >= gen)
        {
            return true;
        }
        return false;
    }

    public eGenerationType GetGenerationFromString(string robotGen)
    {
        // Takes the exact enum name; no case change or separator replacement is applied.
        return (eGenerationType) Enum.Parse(typeof(eGenerationType), robotGen);
    }

    public eGenerationType GetGenerationFromString(string robotGen, char ch)
    {
        string genType = robotGen.Replace(ch, '_').ToUpper();
        return (eGenerationType)Enum.Parse(typeof(eGenerationType), genType);
    }
   
}
