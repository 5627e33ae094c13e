/*
 * Holds bottom panel icons with their active and inactive sprites, each array sized four.
 */
using UnityEngine;
using UnityEngine.UI;

class BottomPanelController
{
    public Image[] BottomPanelIcons = new Image[4];
    public Sprite[] ActiveImageSprites = new Sprite[4];
    public Sprite[] InactiveImageSprites = new Sprite[4];
}
