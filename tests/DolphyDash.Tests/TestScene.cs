using System.Reflection;
using UnityEngine;
using Zalvevex.Common.GUI;
using Zalvevex.DolphyDash;
using Zalvevex.DolphyDash.Config;
using Zalvevex.DolphyDash.Scenes;

namespace DolphyDash.Tests
{
    /// <summary>What in-process rule tests need of the boot scene (the GameConfigManager with the shipped config) and of the run's scenes.</summary>
    internal static class TestScene
    {
        private static bool _runScenes;

        /// <summary>Builds the GameScene and the GameUIScene once and lets their start run.</summary>
        public static void EnsureRunScenes()
        {
            EnsureGameConfig();
            if (_runScenes)
                return;
            _runScenes = true;
            GameScene.Build();
            GameUIScene.Build();
            Engine.RunSeconds(1f);
        }

        /// <summary>
        /// Builds a part of the MainMenu scene with its builder (args: the canvas and a bare menu panel), on a canvas of its
        /// own, activates it and initializes its panels as the scene's PanelManager does; returns the canvas and the part.
        /// </summary>
        public static (GameObject Canvas, object Part) MenuPart(string builder, System.Func<GameObject, Panel, object[]> args)
        {
            var canvas = SceneBuilder.Root("MenuCanvas");
            var menu = SceneBuilder.UI(canvas, "MenuPanel").AddComponent<Panel>();
            var part = MenuBuilder(builder, args(canvas, menu));
            canvas.SetActive(true);
            var panels = SceneBuilder.UI(canvas, "PanelManager").AddComponent<PanelManager>();
            foreach (var panel in canvas.GetComponentsInChildren<Panel>(true))
                panel.Initialize(panels);
            return (canvas, part);
        }

        /// <summary>Runs one of the MainMenu scene's private part builders with the args; returns what it built.</summary>
        public static object MenuBuilder(string builder, params object[] args) =>
            typeof(MainMenuScene).GetMethod(builder, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        public static void EnsureGameConfig()
        {
            if (Object.FindObjectOfType<GameConfigManager>() != null)
                return;
            Zalvevex.DolphyDash.Program.RegisterLayers();
            Prefabs.Register();
            var go = new GameObject("GameConfigManager");
            go.SetActive(false);
            var manager = go.AddComponent<GameConfigManager>();
            typeof(GameConfigManager).GetField("_gameConfig", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, GameConfig.Instance);
            go.AddComponent<DolphyDashQuestManager>();
            go.AddComponent<Consts>();
            go.SetActive(true);
        }
    }
}
