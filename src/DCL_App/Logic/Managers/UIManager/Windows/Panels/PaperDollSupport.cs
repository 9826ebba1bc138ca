/*
 * Gives the paper doll panel what it needs from the game: layer indices looked up by name, a
 * per-slot record of the outfit models handed to the player, counted addressable loads that call
 * back with their handle, and a get-or-add component helper. GameManager carries one SpawnManager
 * and one LayersController, so every caller shares the same outfit record. SwapClothModel only
 * records the handle in its slot and runs the callback at once; it does not touch the player
 * object.
 */
using System;
using System.Collections.Generic;
using TalneRex.Manager;
using UnityEngine;
using UnityEngine.AddressableAssets;

// The layers the game puts objects on, by name.
public enum Layers
{
    Default,
    player,
    RenderStage
}

// Layer indices of the layers the game names.
public class LayersController
{
    public int renderStageLayerIndex => LayerIndex(Layers.RenderStage);

    public int LayerIndex(Layers inLayer)
    {
        int index = LayerMask.NameToLayer(inLayer.ToString());
        // NameToLayer gives -1 for a name no layer has, and that is mapped to 0, the Default
        // layer, so a missing layer never yields an invalid index.
        return index < 0 ? 0 : index;
    }
}

public static class ClothModelSwap
{
    public enum ClothModelNames
    {
        m_Body,
        m_Gloves,
        m_Boots,
        m_Backpack
    }
}

// The player object and the outfit models swapped onto it.
public class SpawnManager
{
    public readonly Dictionary<ClothModelSwap.ClothModelNames, AddressableCount<GameObject>> _clothModels = new Dictionary<ClothModelSwap.ClothModelNames, AddressableCount<GameObject>>();

    public GameObject GetPlayer() => Player.Instance != null ? Player.Instance.gameObject : null;

    public void SwapBody(AddressableCount<GameObject> inBody)
    {
        SwapClothModel(inBody, ClothModelSwap.ClothModelNames.m_Body);
    }

    public void SwapClothModel(AddressableCount<GameObject> inModel, ClothModelSwap.ClothModelNames inName, Action inOnLoaded = null)
    {
        // The indexer replaces any handle already in that slot, so a second swap of the same slot
        // keeps only the newer model.
        _clothModels[inName] = inModel;
        // The callback runs synchronously, right after the slot is set, because nothing is loaded
        // here.
        inOnLoaded?.Invoke();
    }
}

// Loads an addressable asset into a counted handle and calls back with it.
public static class AddressableAssets
{
    public static void AddressableLoadAsset<T>(string inPath, Action<AddressableCount<T>> inLoaded) where T : UnityEngine.Object
    {
        var count = new AddressableCount<T> { resourcePath = inPath };
        // The handle starts with only its path set and is handed to AddReferenceAsync along with
        // the callback that is to receive it.
        count.AddReferenceAsync(inLoaded, true);
    }

    public static void AddressableLoadAsset(AddressableCount<Sprite> inCount, Action<AddressableCount<Sprite>> inLoaded)
    {
        // A null handle is skipped, so inLoaded is never called for it.
        if (inCount != null)
            inCount.AddReferenceAsync(inLoaded, true);
    }

    public static void AddressableLoadAsset(string inPath, Action<AddressableCount<GameObject>> inLoaded) => AddressableLoadAsset<GameObject>(inPath, inLoaded);
    public static void AddressableLoadAsset(string inPath, Action<AddressableCount<Sprite>> inLoaded) => AddressableLoadAsset<Sprite>(inPath, inLoaded);
}

public static class GameObjectComponents
{
    public static T GetOrAddComponent<T>(this GameObject inGameObject) where T : Component
    {
        T component = inGameObject.GetComponent<T>();
        // The comparison uses Unity's overloaded null check, so a destroyed component also counts
        // as missing and a new one is added.
        return component != null ? component : inGameObject.AddComponent<T>();
    }
}

public partial class GameManager
{
    public readonly SpawnManager SpawnManager = new SpawnManager();
    public readonly LayersController layersController = new LayersController();
}
