using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of the intro comic: its animator ("Start", "Exit") and its slides, Step of them shown.
/// </summary>
[Serializable]
public class ComicPage
{
    public Animator Animator;
    public int Step;
    public List<SlidePlayer> Slides;
}
