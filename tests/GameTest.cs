using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

// Each test starts as a new run of the game would: the statics at their first values, a cleared engine and no saved
// progress. It drives the game through the typed commands and reads what the game printed.
public abstract class GameTest
{
    static readonly Dictionary<FieldInfo, object> firstValues = new Dictionary<FieldInfo, object>();
    protected readonly StringWriter output = new StringWriter();

    static GameTest()
    {
        foreach (Assembly assembly in new[] { typeof(LevelGenerator).Assembly, typeof(Engine).Assembly, typeof(Scenes).Assembly })
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition) continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = f.GetValue(null);
                }
            }
        }
    }

    protected GameTest()
    {
        foreach (KeyValuePair<FieldInfo, object> pair in firstValues)
        {
            pair.Key.SetValue(null, pair.Value is IList ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value);
        }
        Engine.Reset();
        Engine.Out = output;
        Scenes.Register();
        PlayerPrefs.DeleteAll();
        // The same board each time.
        UnityEngine.Random.seed = 1;
    }

    // Starts the level scene at a level, with the saved progress given, as the menu would load it.
    protected void StartLevel(int level, int progress)
    {
        PlayerPrefs.SetInt("levelId", progress);
        LevelGenerator.levelId = level;
        Engine.LoadScene("RandomlyGeneratedLevel");
    }

    // Runs the commands and returns what the game printed meanwhile.
    protected string Run(params string[] lines)
    {
        int start = output.ToString().Length;
        foreach (string line in lines) Commands.Run(line);
        return output.ToString().Substring(start);
    }

    protected static string Pointer(float x, float z)
    {
        return string.Format(CultureInfo.InvariantCulture, "pointer {0} {1}", x, z);
    }

    // Takes a piece of the type from the slot and drops it with the finger over the board point.
    protected void Lay(int slot, RailCreator.railType type, float x, float z)
    {
        Get<RailCreateButton>("RailSlot" + slot).type = type;
        Run("press RailSlot" + slot, Pointer(x, z), "wait 0.1", "up");
    }

    protected static T Get<T>(string name) where T : Component
    {
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name == name && go.GetComponent<T>() != null) return go.GetComponent<T>();
        }
        return null;
    }
}
