/*
 * Looks up wiki sprites. getImage returns the first sprite whose name equals the scene ID, or null
 * if none matches. getImagePlaceholder returns a placeholder chosen at random from the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

public class WikiImageLoader : MonoBehaviour 
{
    [SerializeField]
    private List<Sprite> wikiImages;
    [SerializeField]
    private List<Sprite> wikiImagesPlaceHolders;

    public Sprite getImage(string sceneID) 
    {
        return wikiImages.Find(s => s.name == sceneID);
    }

    public Sprite getImagePlaceholder()
    {
        int random = Random.Range(0, wikiImagesPlaceHolders.Count);
        return wikiImagesPlaceHolders[random];
    }
}
