// The start: does Unity's part for the game's first scene (Splash) and runs it until the game asks for "Title".
using System;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        EngineHost.BuildScene("Splash", () =>
        {
            var images = new GameObject[2];
            for (int i = 0; i < images.Length; i++)
            {
                images[i] = new GameObject("Splash" + i);
                images[i].SetActive(false);
            }
            new GameObject("Splash_Start").AddComponent<Splash_Start>().Splash = images;
        });
        string scene = SceneManager.GetActiveScene().name;
        Console.WriteLine("scene: " + scene);
        while (scene != "Title")
        {
            EngineHost.Frame();
            if (SceneManager.GetActiveScene().name == scene) continue;
            scene = SceneManager.GetActiveScene().name;
            Console.WriteLine($"{Time.time:F2} s: scene {scene}");
        }
    }
}
