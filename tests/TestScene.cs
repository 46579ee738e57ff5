using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Example;
using General_Definitions;
using UnityEngine;

// Test helper: a fresh start, the bone data of tests/Data, and a start behind the licence check.
public static class TestScene
{
    static (FieldInfo Field, object Value)[] InitialVars;

    // Every Vars static as it stands when the tests load, before any test has run.
    [ModuleInitializer]
    internal static void KeepInitialVars()
    {
        InitialVars = Array.ConvertAll(typeof(Vars).GetFields(BindingFlags.Public | BindingFlags.Static), f => (f, f.GetValue(null)));
    }

    public static ReturnData Data()
    {
        return JsonUtility.FromJson<ReturnData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "bones.json")));
    }

    public static void Reset()
    {
        Host.Reset();
        foreach (var (field, value) in InitialVars)
        {
            field.SetValue(null, value);
        }
        Scenes.Register();
        Host.PersistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "BoneAtlasTests", Guid.NewGuid().ToString("N"))).FullName;
    }

    // As a passed check leaves it: the data in, FirstEntrance set; "Animals" runs until its first flight ends.
    public static void BehindCheck(string scene)
    {
        Reset();
        Vars.RetData = Data();
        Vars.FirstEntrance = true;
        Host.LoadScene(scene);
        for (int i = 0; scene == "Animals" && i < 500 && Vars.PlayMode != PlayModes.DisplayMode; i++)
        {
            Host.RunFrame();
        }
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
