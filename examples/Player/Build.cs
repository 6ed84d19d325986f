// What a Unity scene file would hold, made in code: objects, prefabs, cameras, texts, sprite buttons.
// Placeholder art: sprites are atlas keys of a blank atlas, fonts are plain Font objects.
using System;
using UnityEngine;

public static class Build
{
	// Layer 2 is where hidden sprites go (BBSpriteController.hide): the touch mask leaves it out.
	public const int TouchMask = ~(1 << 2);

	public static readonly Font regularFont = new Font { name = "regular" };
	public static readonly Font boldFont = new Font { name = "bold" };
	public static readonly Font italicFont = new Font { name = "italic" };

	public static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static GameObject Obj(string name)
	{
		return new GameObject(name);
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	public static Camera Camera(string name, GameObject parent, float x, float y, float size, float depth)
	{
		GameObject go = Obj(name, parent, x, y, -100);
		Camera camera = Add<Camera>(go);
		camera.orthographic = true;
		camera.orthographicSize = size;
		camera.depth = depth;
		return camera;
	}

	public static TextMesh Text(string name, GameObject parent, string text, float x, float y, float characterSize = 10, TextAnchor anchor = TextAnchor.MiddleCenter)
	{
		GameObject go = Obj(name, parent, x, y, -1);
		TextMesh mesh = Add<TextMesh>(go);
		mesh.text = text;
		mesh.font = regularFont;
		mesh.anchor = anchor;
		mesh.characterSize = characterSize;
		return mesh;
	}

	// A text that shows the config's text for a key (BBLocalizedTextMesh).
	public static TextMesh Label(string name, GameObject parent, string configKey, float x, float y, float characterSize = 10)
	{
		TextMesh mesh = Text(name, parent, "", x, y, characterSize);
		Add<BBLocalizedTextMesh>(mesh.gameObject).key = configKey;
		return mesh;
	}

	public static BBSpriteController Sprite(string name, GameObject parent, string atlasKey, float x, float y, float z = 0)
	{
		GameObject go = Obj(name, parent, x, y, z);
		BBSpriteController sprite = Add<BBSpriteController>(go);
		sprite.atlasKey = atlasKey;
		return sprite;
	}

	// A touchable sprite: BBSpriteController, box collider, BBSpriteButton and the press-down state.
	// The action components (BBLoadBookAction, BBDelegateAction, ...) go on the returned object.
	public static GameObject Button(string name, GameObject parent, string atlasKey, float x, float y, float z = 0)
	{
		BBSpriteController sprite = Sprite(name, parent, atlasKey, x, y, z);
		GameObject go = sprite.gameObject;
		Add<BoxCollider>(go);
		go.tag = "touchable";
		Add<BBSpriteButton>(go);
		return go;
	}

	// A button sending a message to an object (BBDelegateAction).
	public static GameObject DelegateButton(string name, GameObject parent, string atlasKey, float x, float y, GameObject target, string message)
	{
		GameObject go = Button(name, parent, atlasKey, x, y);
		BBDelegateAction action = Add<BBDelegateAction>(go);
		action.delegateObject = target;
		action.delegateAction = message;
		return go;
	}

	// A button posting a notification (BBNotificationAction).
	public static GameObject NotificationButton(string name, GameObject parent, string atlasKey, float x, float y, string notification)
	{
		GameObject go = Button(name, parent, atlasKey, x, y);
		Add<BBNotificationAction>(go).notification = notification;
		return go;
	}
}
