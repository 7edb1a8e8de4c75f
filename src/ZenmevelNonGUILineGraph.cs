/*
 * Draws a line graph in screen units from public fields that callers set before calling Render.
 * Render keeps no state between calls. The origin sits at the bottom-left of Bounds, inset by
 * Padding and by the two label areas. The y axis rises GraphAreaHeight pixels from the origin, and
 * the x axis runs to the right edge minus Padding. Axis labels and series points are mapped
 * linearly from the Min..Max range onto those pixel spans. A legend row sits below the x axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZenmevelNonGUILineGraph {
    public ZenmevelRectangle Bounds;
    public int Padding;
    /// <summary>
    /// The y axis length comes only from this value, not from the height of Bounds.
    /// </summary>
    public int GraphAreaHeight;
    public int XAxisMin, XAxisMax, YAxisMin, YAxisMax;
    /// <summary>
    /// Space kept left of the y axis and below the x axis for labels.
    /// </summary>
    public int YAxisLabelAreaWidth = 60;
    public int XAxisLabelAreaHeight = 30;
    public Color XAxisColor = ColorMath.White;
    public Color YAxisColor = ColorMath.White;
    public string XAxisName = string.Empty;
    public string YAxisName = string.Empty;
    public Color XAxisNameColor = ColorMath.White;
    public Color YAxisNameColor = ColorMath.White;
    public BitmapFontType AxisFont = BitmapFontType.UnispaceWhite;
    public float AxisFontSize = 14;
    public BitmapFontType AxisLabelFont = BitmapFontType.UnispaceWhite;
    public float AxisLabelFontSize = 12;
    public BitmapFontType LegendFont = BitmapFontType.UnispaceWhite;
    public float LegendFontSize = 13;

    /// <summary>
    /// Each pair is a value in axis units (left) and the text drawn at that position (right).
    /// </summary>
    public readonly List<RefPair<int,string>> XAxisLabels = new List<RefPair<int,string>>();
    public readonly List<RefPair<int,string>> YAxisLabels = new List<RefPair<int,string>>();
    public Color LabelLineColor = ColorMath.White;

    public readonly List<LineGraphSeries> Series = new List<LineGraphSeries>();
    
    public ZenmevelNonGUILineGraph() { }

    public void Render(UnityRenderer R) {
        Rect T = ZenmevelRectangle.UnityRect_FromZenmevelRectangle( Bounds );
        Rect PadT = T;
        PadT.x += Padding;
        PadT.y += Padding;
        PadT.width -= Padding * 2;
        PadT.height -= Padding * 2;

        ZenmevelPoint zeroPoint;
        // Example: Bounds.Left 100, Bounds.Bottom 500, Padding 10 and default label areas give an
        // origin of (170, 460). With GraphAreaHeight 200 the axis top is at y 260, because screen
        // y grows downward.
        zeroPoint.X = Bounds.Left + Padding + YAxisLabelAreaWidth;
        zeroPoint.Y = Bounds.Bottom - Padding - XAxisLabelAreaHeight; 
        ZenmevelPoint vertTopPoint;
        vertTopPoint.X = zeroPoint.X;
        vertTopPoint.Y = zeroPoint.Y - GraphAreaHeight;
        R.DrawLineVertical(vertTopPoint.X, vertTopPoint.Y, zeroPoint.Y, ZenmevelLineType.Basic, 1, YAxisColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
        int yDifference = (zeroPoint.Y - vertTopPoint.Y);

        ZenmevelPoint horizLeftPoint;
        horizLeftPoint.X = zeroPoint.X;
        horizLeftPoint.Y = zeroPoint.Y;
        ZenmevelPoint horizRightPoint;
        horizRightPoint.X = Bounds.Right - Padding;
        horizRightPoint.Y = zeroPoint.Y;
        int xDifference = (horizRightPoint.X - horizLeftPoint.X);
        R.DrawLineHorizontal(horizLeftPoint.X, horizRightPoint.X, horizLeftPoint.Y, ZenmevelLineType.Basic, 1, XAxisColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);

        ZenmevelPoint xLabelPoint;
        xLabelPoint.X = Bounds.X + YAxisLabelAreaWidth;
        xLabelPoint.Y = zeroPoint.Y + 20;
        // The axis name goes 35 px below the x axis; the tick labels below use y 10 px below the
        // axis.
        R.DrawSpriteText(XAxisName, horizLeftPoint.X, xLabelPoint.Y + 15, AxisFontSize, XAxisNameColor, AxisFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
        ZenmevelPoint yLabelPoint;
        yLabelPoint.X = Bounds.X + Padding;
        yLabelPoint.Y = Bounds.Y;
        R.DrawSpriteText(YAxisName, horizLeftPoint.X, yLabelPoint.Y - 15, AxisFontSize, YAxisNameColor, AxisFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);

        // Guards the division by the range. With Max not above Min no labels or grid lines are
        // drawn, and labels outside the range are not clamped.
        if ( XAxisMax > XAxisMin ) {
            for (int i = 0; i < XAxisLabels.Count; i++) {
                RefPair<int,string> pair = XAxisLabels[i];
                // Example: range 0..100, label value 25, xDifference 400 gives 0.25, so the label
                // and its half-width grid line sit 100 px right of the origin.
                float valuePercent = (float)(pair.LeftItem - XAxisMin) / (float)(XAxisMax - XAxisMin);
                ZenmevelPoint to;
                to.X = Mathf.RoundToInt(horizLeftPoint.X + (xDifference * valuePercent));
                to.Y = xLabelPoint.Y - 10;
                R.DrawSpriteText(pair.RightItem, to.X, to.Y, AxisLabelFontSize, LabelLineColor, AxisLabelFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
                R.DrawLineVertical(to.X, vertTopPoint.Y, zeroPoint.Y, ZenmevelLineType.Basic, 0.5f, LabelLineColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
            }
        }
        if ( YAxisMax > YAxisMin ) {
            for (int i = 0; i < YAxisLabels.Count; i++) {
                RefPair<int,string> pair = YAxisLabels[i];
                float valuePercent = (float)(pair.LeftItem - YAxisMin) / (float)(YAxisMax - YAxisMin);
                ZenmevelPoint to;
                to.X = yLabelPoint.X;
                // Inverted because screen y grows downward: YAxisMax maps to the axis top and
                // YAxisMin to the origin.
                to.Y = Mathf.RoundToInt(vertTopPoint.Y + (yDifference * (1f - valuePercent)));
                R.DrawSpriteText(pair.RightItem, to.X, to.Y - 5, AxisLabelFontSize, LabelLineColor, AxisLabelFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
                R.DrawLineHorizontal(horizLeftPoint.X, horizRightPoint.X, to.Y, ZenmevelLineType.Basic, 0.5f, LabelLineColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
            }
        }

        ZenmevelPoint legendPoint;
        legendPoint.X = Bounds.X + Padding; 
        // With defaults the legend row starts 70 px below the x axis. Entries run left to right,
        // each taking the icon width, then the text width plus 20, with no wrapping.
        legendPoint.Y = xLabelPoint.Y + XAxisLabelAreaHeight + 20;
        for (int i = 0; i < Series.Count; i++) {
            LineGraphSeries series = Series[i];
            if ( series.Icon != null ) {
                R.DrawImage(series.Icon, legendPoint.X, legendPoint.Y, DrawFrom.UpperLeftScreen, DrawLayer.RaceRelations_Lines);
                legendPoint.X += series.Icon.SpriteWidth;
            }
            ZenmevelSize size = R.MeasureSpriteText(series.Name, LegendFont, LegendFontSize);
            R.DrawSpriteText(series.Name, legendPoint.X, legendPoint.Y + (size.Height/2), LegendFontSize, series.NameColor, LegendFont, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
            legendPoint.X += (size.Width + 20);

            // Lines need both ranges to be valid. If only the x range is valid, each series
            // instead paints a horizontal line over the x axis in its own color.
            if ( XAxisMax > XAxisMin ) {
                if ( YAxisMax > YAxisMin ) {
                    //now draw the lines
                    ZenmevelPoint lastPoint = ZenmevelPoint.ZeroZeroPoint;

                    for (int j = 0; j < series.Datapoints.Count; j++) {
                        ZenmevelPoint point = series.Datapoints[j];
                        // Works on a copy, clamped to the axis ranges, so out-of-range points are
                        // pinned to the graph edge and the stored Datapoints are untouched.
                        ZenmevelPoint ch = point;
                        if ( ch.X < XAxisMin )
                            ch.X = XAxisMin;
                        if ( ch.X > XAxisMax )
                            ch.X = XAxisMax;
                        if ( ch.Y < YAxisMin )
                            ch.Y = YAxisMin;
                        if ( ch.Y > YAxisMax )
                            ch.Y = YAxisMax;

                        // The first point only sets lastPoint; segments start from the second
                        // point.
                        if ( j > 0 ) {
                            float valuePercent1X = (float)(lastPoint.X - XAxisMin) / (float)(XAxisMax - XAxisMin);
                            float valuePercent1Y = (float)(lastPoint.Y - YAxisMin) / (float)(YAxisMax - YAxisMin);
                            ZenmevelPoint from;
                            from.X = Mathf.RoundToInt(horizLeftPoint.X + (xDifference * valuePercent1X));
                            from.Y = Mathf.RoundToInt(zeroPoint.Y - (yDifference * valuePercent1Y));

                            float valuePercent2X = (float)(ch.X - XAxisMin) / (float)(XAxisMax - XAxisMin);
                            float valuePercent2Y = (float)(ch.Y - YAxisMin) / (float)(YAxisMax - YAxisMin);
                            ZenmevelPoint to;
                            to.X = Mathf.RoundToInt(horizLeftPoint.X + (xDifference * valuePercent2X));
                            to.Y = Mathf.RoundToInt(zeroPoint.Y - (yDifference * valuePercent2Y));
                            // Skips segments whose end is less than 8 px right of their start,
                            // including backward ones. lastPoint still advances, so the next
                            // segment starts at the skipped point and leaves a gap.
                            if ( to.X - from.X < 8 )
                                continue;
                            R.DrawLineAngled(from.X, from.Y, to.X, to.Y, ZenmevelLineType.Basic, 1, series.NameColor, AnchorLocation.Center, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
                        }

                        lastPoint = ch;
                    }
                } else {
                    R.DrawLineHorizontal(horizLeftPoint.X, horizRightPoint.X, horizLeftPoint.Y, ZenmevelLineType.Basic, 1, series.NameColor, DrawIn.ScreenUnits, DrawLayer.RaceRelations_Lines);
                }
            }
        }
    }

    /// <summary>
    /// Labels accumulate here with no deduplication; nothing in this class removes them.
    /// </summary>
    public void AddXAxisLabel(int Value, string Label) {
        XAxisLabels.Add( RefPair<int, string>.Create( Value, Label) );
    }
    public void AddYAxisLabel(int Value, string Label) {
        YAxisLabels.Add( RefPair<int, string>.Create( Value, Label) );
    }
}
/// <summary>
/// One plotted line. NameColor colors both the legend text and the segments, Icon is optional, and
/// Datapoints are in axis units, drawn in list order.
/// </summary>
public class LineGraphSeries {
    public IGameImage Icon;
    public string Name = string.Empty;
    public Color NameColor = ColorMath.White;
    public readonly List<ZenmevelPoint> Datapoints = new List<ZenmevelPoint>();
    public LineGraphSeries() {}
}
