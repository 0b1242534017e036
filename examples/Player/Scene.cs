/*
 * Builds in code the objects the game's scene starts with: a camera, an event system, SoundManage
 * with its audio source, and a ShareManage tree whose sprite item, camera and render texture are
 * wired into its fields by hand.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// What the game's scene holds: the objects Unity would load with it, before GameManage starts the game.
public static class Scene
{
    public static void Setup()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject sound = new GameObject("SoundManage");
        sound.AddComponent<SoundManage>()._bgmAudioSource = sound.AddComponent<AudioSource>();

        GameObject share = new GameObject("ShareManage");
        Child("LandPanel", share);
        Child("FruitPanel", share);
        GameObject staticPanel = Child("StaticPanel", share);
        Child("word", staticPanel);
        Child("logo", staticPanel);
        GameObject spriteItem = Child("SpriteItem", share);
        spriteItem.AddComponent<SpriteRenderer>();
        spriteItem.AddComponent<ShareFrame>();
        spriteItem.SetActive(false);
        ShareManage shareManage = share.AddComponent<ShareManage>();
        shareManage.SpriteItem = spriteItem.transform;
        shareManage.ShareCamera = Child("ShareCamera", share).AddComponent<Camera>();
        // Width 4096, height 2048 and a 24-bit depth buffer.
        shareManage.ShareRander = new RenderTexture(4096, 2048, 24);

        // Created last, so every other object above already exists when the GameManage component
        // is added.
        new GameObject("GameManage").AddComponent<GameManage>();
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }
}
