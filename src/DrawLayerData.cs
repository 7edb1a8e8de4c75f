/*
 * Pools deferred draw entries for one draw layer so they can be reused across frames. Callers take
 * renderers and texts in order from the pools, SortToOptimize reorders the renderer list, and
 * Reset rewinds both pools and empties the sprite, control and window lists. The pools only grow:
 * entries are recycled and never removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DrawLayerData {
    public DrawLayer Layer;
    public bool SkipSorting;
    public bool SortButNotByShader = false;
    public List<DelayedRenderer> BaseRenderers = new List<DelayedRenderer>();
    public List<DelayedSpriteText> BaseTexts = new List<DelayedSpriteText>();
    public List<Delayed9PartSprite> Sprite9Parts
        = new List<Delayed9PartSprite>();

    public List<AbstractZenmevelControl> ControlsForInput
        = new List<AbstractZenmevelControl>();

    public List<AbstractZenmevelWindow> WindowsForInput
        = new List<AbstractZenmevelWindow>();

    /// <summary>
    /// Index of the last renderer handed out; -1 means none has been taken since the last Reset.
    /// </summary>
    private int lastUsedRendererIndex = -1;
    public int lastUsedTextIndex = -1;

    public DrawLayerData(DrawLayer Layer) {
        this.Layer = Layer;
        // Layers whose enum name ends in "Unsorted" skip sorting entirely.
        if (this.Layer.ToString().EndsWith("Unsorted")) {
            this.SkipSorting = true;
        }
    }

    public DelayedRenderer GetNextFreeDelayedRenderer() {
        this.lastUsedRendererIndex++;

        // The pool grows by one only when every existing entry is already in use.
        if (this.lastUsedRendererIndex >= this.BaseRenderers.Count) {
            DelayedRenderer dr = new DelayedRenderer();
            this.BaseRenderers.Add(dr);
        }

        DelayedRenderer renderer = this.BaseRenderers[this.lastUsedRendererIndex];
        renderer.ShouldBeDrawn = true;
        // DrawIndex records the hand-out order, so the first renderer after a Reset gets 0, the
        // second 1, and so on.
        renderer.DrawIndex = this.lastUsedRendererIndex;
        return renderer;
    }

    public DelayedSpriteText GetNextFreeDelayedSpriteText() {
        this.lastUsedTextIndex++;

        if (this.lastUsedTextIndex >= this.BaseTexts.Count) {
            DelayedSpriteText dst = new DelayedSpriteText(this.lastUsedRendererIndex);
            this.BaseTexts.Add(dst);
        }

        DelayedSpriteText renderer = this.BaseTexts[this.lastUsedTextIndex];
        // A reused text entry keeps its other state; only Text is blanked here.
        renderer.Text = string.Empty;
        return renderer;
    }

    public void SortToOptimize() {
        if (this.SkipSorting) {
            return;
        }

        // Sorting needs at least two used renderers, since index 0 means only one was taken. The
        // sort covers the whole list, including unused entries.
        if (this.lastUsedRendererIndex > 0) {
            if (this.SortButNotByShader) {
                this.BaseRenderers.Sort(DelayedRenderer.DelayedRendererSorterNoShader);
            } else {
                this.BaseRenderers.Sort(DelayedRenderer.DelayedRendererSorterNormal);
            }
        }
    }

    public void Reset() {
        for (int i = 0; i < this.BaseRenderers.Count; i++) {
            DelayedRenderer renderer = this.BaseRenderers[i];
            // Only renderers used since the last Reset get their own Reset call, but all of them
            // are marked unused.
            if (renderer.ShouldBeDrawn) {
                renderer.Reset();
            }
            renderer.ShouldBeDrawn = false;
            // Places unused entries far above any index GetNextFreeDelayedRenderer hands out,
            // because that restarts at 0.
            renderer.DrawIndex = 1000000;
        }

        this.lastUsedRendererIndex = -1;
        this.lastUsedTextIndex = -1;

        this.Sprite9Parts.Clear();

        this.ControlsForInput.Clear();
        this.WindowsForInput.Clear();
    }
}
