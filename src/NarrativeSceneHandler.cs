/*
 * Plays the narrative pages queued in World.Instance.QueuedNarrativePages, treating the first
 * entry as the current page. The step logic reveals that page's text over time, rendering draws
 * it, and AdvanceToNextPage or End remove pages. Playback counts as active while the queue is not
 * empty.
 */
using UnityEngine;

public static class NarrativeSceneHandler {
    #region query if it's playing
    public static bool GetIsActive() {
        return World.Instance.QueuedNarrativePages.Count > 0;
    }
    #endregion

    #region logic
    public static void DoNarrativeStepLogic() {
        if ( World.Instance.QueuedNarrativePages.Count <= 0 ) {
            return;
        }

        NarrativePage page = World.Instance.QueuedNarrativePages[0];
        float delta = World.Instance.GetGameDeltaTime( false );
        
        page.SecondsSinceLastCharacterAdded += delta;

        // Reveals one character per 0.03 seconds and keeps the leftover time: a 0.1-second frame
        // reveals 3 characters and carries about 0.01 to the next frame.
        while ( page.SecondsSinceLastCharacterAdded >= NarrativePage.SECONDS_PER_CHARACTER ) {
            page.SecondsSinceLastCharacterAdded -= NarrativePage.SECONDS_PER_CHARACTER;
            page.NumberOfCharactersToShow++;
        }
    }
    #endregion
    #region rendering
    public static void RenderNarrative( UnityRenderer R ) {
        if ( World.Instance.QueuedNarrativePages.Count <= 0 ) {
            return;
        }

        // Every queued page's background gets a load check, so later pages can load before they
        // are shown. Only the first page is drawn.
        for ( int i = 0; i < World.Instance.QueuedNarrativePages.Count; i++ ) {
            if ( World.Instance.QueuedNarrativePages[i].BackgroundImage != null ) {
                World.Instance.QueuedNarrativePages[i].BackgroundImage.CheckIfNeedsToLoad();
            }
        }

        World.Instance.QueuedNarrativePages[0].RenderPage( R );
    }
    #endregion

    #region changing state
    public static void End() {
        World.Instance.QueuedNarrativePages.Clear();
    }
    public static void AdvanceToNextPage() {
        if ( World.Instance.QueuedNarrativePages.Count > 0 ) {
            World.Instance.QueuedNarrativePages.RemoveAt( 0 );
        }
    }
    #endregion
}
