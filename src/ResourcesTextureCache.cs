/*
 * Caches textures decoded from image bytes stored as TextAsset resources, with one
 * reference-counted entry per name. LoadTexture returns a cached entry or decodes a new one.
 * UnloadTexture destroys the texture and drops the entry once its count reaches zero. LoadAsync
 * refills an entry's texture from an asynchronous resource load, throttled by a shared counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesTextureCache : ZalviZo.Singleton<ResourcesTextureCache> 
{
  private const int TEXTURE_LOADS_ALLOWED_WHEN_ASYNC_LOADING = 1;

  private int m_numberOfLoadingTexturesAsync = 0;

  public class LoadedTextureAsset
  {
    public int m_count;
    public Texture2D m_texture;
    public bool m_asyncFetchInProgress;
    public string m_name;
  }


  private List<LoadedTextureAsset> m_loadedTextures = new List<LoadedTextureAsset>();

  public LoadedTextureAsset LoadTexture(string texName, bool allowAsync)
  {
    foreach (LoadedTextureAsset lta in m_loadedTextures)
    {
      if (lta.m_name == texName)
      {
        // Each hit adds a reference, so every LoadTexture call needs a matching UnloadTexture.
        lta.m_count++;
        return lta;
      }
    }

    LoadedTextureAsset textureToLoad = new LoadedTextureAsset();
    textureToLoad.m_count = 1;
    textureToLoad.m_name = texName;
    

    try {
      TextAsset textAsset = (TextAsset)Resources.Load(texName);
      textureToLoad.m_texture = new Texture2D(4,4);
      textureToLoad.m_texture.LoadImage(textAsset.bytes);
      textAsset = null;
      m_loadedTextures.Add(textureToLoad);
      Resources.UnloadUnusedAssets();
    } catch (Exception e) {
      // If loading or decoding fails, the entry is returned without being cached, so the next call
      // for that name tries the load again.
      Debug.Log(texName + " not found! " + e);
    }

    return textureToLoad;
  }

  IEnumerator LoadAsync(LoadedTextureAsset lta, string filename)
  {
    // With one load running (count 1), another may start and raise the count to 2; a third waits
    // until one finishes.
    while (m_numberOfLoadingTexturesAsync > TEXTURE_LOADS_ALLOWED_WHEN_ASYNC_LOADING)
    {
      yield return null;
    }

    m_numberOfLoadingTexturesAsync++;
    ResourceRequest rq = Resources.LoadAsync(filename);
    while (!rq.isDone) {
      yield return null;
    }

    if (rq.asset != null && lta != null && lta.m_texture != null)
      lta.m_texture.LoadImage((rq.asset as TextAsset).bytes);
    
    if (lta != null)
      lta.m_asyncFetchInProgress = false;

    m_numberOfLoadingTexturesAsync--;
  }

  public void UnloadTexture(LoadedTextureAsset lta)
  {
    lta.m_count--;
    if (lta.m_count <= 0)
    {
      GameObject.Destroy(lta.m_texture);
      m_loadedTextures.Remove(lta);
    }
  }
}
