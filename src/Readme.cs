/*
 * Serialized asset data: an icon, a title, and a list of sections that each have a heading, body
 * text and a link.
 */
using UnityEngine;

public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Readme.Section[] sections;
    public bool loadedLayout;

    [System.Serializable]
    public class Section
    {
        public string heading;

        public string text;

        public string linkText;

        public string url;
    }
}
