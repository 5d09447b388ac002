using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the scene that the example builds, in a fresh data folder, one frame in; the
/// engine is static, so the tests run one at a time. What the stand-ins print is kept in log.
/// </summary>
public abstract class SceneTest
{
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Console.SetOut(log);
        SdkBridge.PurchasesSucceed = false;
        SdkBridge.ProductPrices.Clear();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        PlayerPrefs.DeleteAll();
        Restart();
    }

    protected GameManager Game => GameManager.Instance;

    // A new start of the game on the same device.
    protected static void Restart()
    {
        EngineLoop.Reset();
        Scene.Build();
        EngineLoop.Frame();
    }

    protected static void Tap(string path)
    {
        Assert.True(Scene.Click(path), "no visible button at " + path);
        EngineLoop.Frame();
    }

    // Taps a button whose banner the results screen may have left out by chance.
    protected static void Press(string path)
    {
        Scene.Send(path, "OnClick");
        EngineLoop.Frame();
    }

    protected string Said()
    {
        string said = log.ToString();
        log.GetStringBuilder().Clear();
        return said;
    }

    protected static void Swipe(float dx)
    {
        Scene.Drag(dx);
        EngineLoop.Run(1f);
    }

    protected static string Text(string path) => Scene.Find(path).GetComponent<UILabel>().text;

    protected static string Sprite(string path) => Scene.Find(path).GetComponent<UISprite>().spriteName;

    protected static bool Shown(string path) => Scene.Find(path).activeInHierarchy;
}
