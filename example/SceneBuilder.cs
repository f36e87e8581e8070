using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene objects in code, as the scene files would hold them. Art is blank: sprites and
/// clips are placeholders named for what they show.
/// </summary>
public static class SceneBuilder
{
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>One sprite per name, shared by every scene, as an imported asset is.</summary>
    public static Sprite Sprite(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite sprite))
        {
            sprite = new Sprite(name);
            sprites[name] = sprite;
        }
        return sprite;
    }

    public static GameObject Object(string name, GameObject parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        gameObject.SetActive(active);
        return gameObject;
    }

    public static T Add<T>(GameObject gameObject, Action<T> setup = null) where T : Component, new()
    {
        T component = gameObject.AddComponent<T>();
        setup?.Invoke(component);
        return component;
    }

    public static Image Image(string name, GameObject parent, string sprite = null, bool active = true)
    {
        return Add<Image>(Object(name, parent, active), image => image.sprite = sprite == null ? null : Sprite(sprite));
    }

    public static Text Text(string name, GameObject parent, string text = "", bool active = true)
    {
        return Add<Text>(Object(name, parent, active), t => t.text = text);
    }

    /// <summary>A button with its own Image, pressing which calls onClick.</summary>
    public static Button Button(string name, GameObject parent, Action onClick, string sprite = null, bool active = true)
    {
        Image image = Image(name, parent, sprite, active);
        Button button = Add<Button>(image.gameObject);
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A button that issues an interface command, as the levels read it.</summary>
    public static Button CommandButton(string name, GameObject parent, InterfaceCommand command, string sprite)
    {
        Image image = Image(name, parent, sprite);
        InterfaceCommandsController commands = Add<InterfaceCommandsController>(image.gameObject, c => c.interfaceCommand = command);
        Button button = Add<Button>(image.gameObject);
        button.onClick.AddListener(commands.OnInterfaceCommandsButtonClick);
        return button;
    }

    /// <summary>A level's stars rating, with the star sprites the levels menu shows.</summary>
    public static StarsRatingComponent StarsRating(GameObject parent, int levelID, bool active = true)
    {
        return Add<StarsRatingComponent>(Image("Stars", parent, "0 stars", active).gameObject, s =>
        {
            s.levelID = levelID;
            s.zeroStarsSprite = Sprite("0 stars");
            s.oneStarSprite = Sprite("1 star");
            s.twoStarsSprite = Sprite("2 stars");
            s.threeStarsSprite = Sprite("3 stars");
        });
    }

    /// <summary>The tag of a full-screen panel, which takes the presses meant for what it covers.</summary>
    public const string FullScreenPanel = "FullScreenPanel";

    /// <summary>A full-screen panel, hidden until the level shows it, with its text if it has one.</summary>
    public static Image Panel(string name, GameObject parent, string sprite, string text)
    {
        Image panel = Image(name, parent, sprite, false);
        panel.gameObject.tag = FullScreenPanel;
        if (text != null)
        {
            Text(name + "Text", panel.gameObject, text);
        }
        return panel;
    }

    /// <summary>A prefab: an inactive object kept aside for Instantiate.</summary>
    public static GameObject Prefab(string name)
    {
        return Object(name, null, false);
    }

    public static Color Rgb(float r, float g, float b)
    {
        return new Color(r, g, b);
    }
}
