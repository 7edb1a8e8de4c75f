/*
 * Describes one kind of special block: its animations and the gameplay flags that set how it
 * behaves. The constructor derives an asset folder from the enum name, stripping the _Inverse,
 * _FlipX and _FlipY suffixes so that variants share images. It loads five image lists, builds
 * animators keyed by the full type name, and then sets per-type flags and color indexes in a
 * switch. Render draws the main animator's current frame with the flip flags and a darkness tint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpecialBlock
{
    public SpecialBlockType Type;
    public GameImageAnimator MainAnimator;
    public GameImageAnimator DyingAnimator;
    public GameImageAnimator FormationAnimator;
    public GameImageAnimator OverlayAnimator;
    public GameImageAnimator ActivationAnimator;
    public Color SpecialColor = Color.white;
    public bool IsSpecialColorChangingUp = true;
    public bool CanBeDestroyedByPlayerActions = true;
    public bool IndestructibleFromSpecials = false;
    public bool CanBeEaten = true;
    public bool CanBeCrystalized = true;
    public bool LandsOnDyingBlocks = false;
    public bool IsDestroyedInsteadOfMovingUpwards = false;
    public bool IsImmobile = false;
    public bool KillsEaterUponEating = false;
    public bool IsDrawnAfterAllOtherBlocks = false;
    public bool IsWall = false;

    private List<GameImage> MainAnimation = new List<GameImage>();
    private List<GameImage> DyingAnimation = new List<GameImage>();
    private List<GameImage> FormationAnimation = new List<GameImage>();
    private List<GameImage> OverlayAnimation = new List<GameImage>();
    private List<GameImage> ActivationAnimation = new List<GameImage>();

    public bool IsDrawnFlipX = false;
    public bool IsDrawnFlipY = false;
    public bool IsClickable = false;
    /// <summary>
    /// Both indexes stay -1 unless the switch below assigns one: Reactive types set
    /// MatchesColorIndex and ColorBlocker types set BlocksColorIndex.
    /// </summary>
    public int MatchesColorIndex = -1;
    public int BlocksColorIndex = -1;

    public SpecialBlock(SpecialBlockType Type)
    {
        this.Type = Type;
        string specialBlockTypeString = Type.ToString();
        // Suffixes are stripped in order, so a name like Name_Inverse_FlipX loads folder
        // "SpecialBlocks/Name", reverses its frames and sets IsDrawnFlipX.
        bool drawnReverse = specialBlockTypeString.Contains("_Inverse");
        if (drawnReverse)
            specialBlockTypeString = specialBlockTypeString.Replace("_Inverse", "");
        IsDrawnFlipX = specialBlockTypeString.Contains("_FlipX");
        if (this.IsDrawnFlipX)
            specialBlockTypeString = specialBlockTypeString.Replace("_FlipX", "");
        IsDrawnFlipY = specialBlockTypeString.Contains("_FlipY");
        if (this.IsDrawnFlipY)
            specialBlockTypeString = specialBlockTypeString.Replace("_FlipY", "");

        Game.Instance.FillAnimationList(MainAnimation, "SpecialBlocks/" + specialBlockTypeString, true);
        Game.Instance.FillAnimationList(DyingAnimation, "SpecialBlocks/" + specialBlockTypeString + "/Dying", true);
        Game.Instance.FillAnimationList(FormationAnimation, "SpecialBlocks/" + specialBlockTypeString + "/Formation", true);
        Game.Instance.FillAnimationList(OverlayAnimation, "SpecialBlocks/" + specialBlockTypeString + "/Overlay", true);
        Game.Instance.FillAnimationList(ActivationAnimation, "SpecialBlocks/" + specialBlockTypeString + "/Activation", true);
        // Only the main and overlay sequences play backwards for _Inverse types; the dying,
        // formation and activation frames keep their order.
        if (drawnReverse)
        {
            this.MainAnimation.Reverse();
            this.OverlayAnimation.Reverse();
        }

        // Animator keys use the unstripped type name, so each variant gets its own animator even
        // though its images come from the base folder.
        this.MainAnimator = Game.Instance.LoadAnimator(this.Type + "/Main", MainAnimation, true);
        this.DyingAnimator = Game.Instance.LoadAnimator(this.Type + "/Dying", DyingAnimation, false);
        this.FormationAnimator = Game.Instance.LoadAnimator(this.Type + "/Formation", FormationAnimation, false);
        this.OverlayAnimator = Game.Instance.LoadAnimator(this.Type + "/Overlay", OverlayAnimation, false);
        this.ActivationAnimator = Game.Instance.LoadAnimator(this.Type + "/Activation", ActivationAnimation, true);

        switch (this.Type)
        {
            case SpecialBlockType.Reactive1:
				// The color index is the digit after the prefix: Reactive3 becomes "3" and then 3.
				MatchesColorIndex = Convert.ToInt32(this.Type.ToString().Replace("Reactive", ""));
                break;
            case SpecialBlockType.Reactive2:
                MatchesColorIndex = Convert.ToInt32(this.Type.ToString().Replace("Reactive", ""));
                break;
            case SpecialBlockType.Reactive3:
                MatchesColorIndex = Convert.ToInt32(this.Type.ToString().Replace("Reactive", ""));
                break;
            case SpecialBlockType.Reactive4:
                MatchesColorIndex = Convert.ToInt32(this.Type.ToString().Replace("Reactive", ""));
                break;
            case SpecialBlockType.Reactive5:
                MatchesColorIndex = Convert.ToInt32(this.Type.ToString().Replace("Reactive", ""));
                break;
            case SpecialBlockType.Reactive6:
                MatchesColorIndex = Convert.ToInt32(this.Type.ToString().Replace("Reactive", ""));
                break;
			case SpecialBlockType.ColorBlocker1:
				// Blockers are parsed the same way: ColorBlocker5 gives a BlocksColorIndex of 5.
				BlocksColorIndex = Convert.ToInt32(this.Type.ToString().Replace("ColorBlocker", ""));
                break;
            case SpecialBlockType.ColorBlocker2:
                BlocksColorIndex = Convert.ToInt32(this.Type.ToString().Replace("ColorBlocker", ""));
                break;
            case SpecialBlockType.ColorBlocker3:
                BlocksColorIndex = Convert.ToInt32(this.Type.ToString().Replace("ColorBlocker", ""));
                break;
            case SpecialBlockType.ColorBlocker4:
                BlocksColorIndex = Convert.ToInt32(this.Type.ToString().Replace("ColorBlocker", ""));
                break;
            case SpecialBlockType.ColorBlocker5:
                BlocksColorIndex = Convert.ToInt32(this.Type.ToString().Replace("ColorBlocker", ""));
                break;
            case SpecialBlockType.ColorBlocker6:
                BlocksColorIndex = Convert.ToInt32(this.Type.ToString().Replace("ColorBlocker", ""));
                break;
			case SpecialBlockType.Tinder:
				MatchesColorIndex = 1;
				break;
			case SpecialBlockType.Turnip:
				MatchesColorIndex = 3;
				// Turnip cannot be destroyed by specials or eaten, but player actions can still
				// clear it.
				this.IndestructibleFromSpecials = true;
				this.CanBeEaten = false;
				break;
			case SpecialBlockType.Apple:
			case SpecialBlockType.AppleGolden:
				// Apples cannot be destroyed by specials or player actions; eating one is allowed
				// but kills the eater.
				this.IndestructibleFromSpecials = true;
				this.CanBeEaten = true;
				this.CanBeDestroyedByPlayerActions = false;
				this.KillsEaterUponEating = true;
				break;
			case SpecialBlockType.Eater:
			case SpecialBlockType.PitMonster:
				// Eaters and pit monsters are drawn after all other blocks and cannot themselves
				// be eaten.
				this.IsDrawnAfterAllOtherBlocks = true;
				this.CanBeEaten = false;
				break;
			case SpecialBlockType.Plastic:
			case SpecialBlockType.Metal:
				this.CanBeDestroyedByPlayerActions = false;
				break;
            case SpecialBlockType.WallPassable:
            case SpecialBlockType.WallSolid:
                this.CanBeDestroyedByPlayerActions = false;
                this.CanBeCrystalized = false;
                // Walls never move or crystalize, and player actions cannot destroy them; where
                // other blocks would move upward, a wall is destroyed instead.
                this.IsDestroyedInsteadOfMovingUpwards = true;
                this.IsImmobile = true;
                this.IsWall = true;
                break;
			case SpecialBlockType.Glass:
				// Glass is the only type in this switch that lands on dying blocks.
				this.LandsOnDyingBlocks = true;
				break;
            default:
                break;
        }
    }

    public void Render(UnityRenderer R, int X, int Y, DrawDarkType DrawDark)
    {
        // Nothing is drawn until the main animator has a current frame.
        if (this.MainAnimator != null && this.MainAnimator.CurrentImage != null)
        {
            // X and Y are shifted by 23 on each axis to form the center point the call draws from,
            // and the tint comes from Block.GetDarkColor applied to SpecialColor for the given
            // darkness.
            R.DrawImageFromCenterPossiblyScaledFromBase(this.MainAnimator.CurrentImage,
                        (X + 23), (Y + 23),
                        Block.GetDarkColor(DrawDark, SpecialColor), (IsDrawnFlipX || IsDrawnFlipY ? ShaderType.Normal : ShaderType.Normal), 0f, this.IsDrawnFlipX, this.IsDrawnFlipY);
        }
    }
}
