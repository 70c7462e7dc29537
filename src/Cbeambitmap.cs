/*
 * Draws a scaled cross-section of a reinforced concrete beam into an Android bitmap. The
 * constructor converts the section sizes to pixels and centres the section. getBitmap opens a
 * Canvas on the bitmap, then paints the concrete outline and the bar circles. drawDim adds a
 * rotated dimension line labelled with its length. The canvas and mpaint fields are only assigned
 * inside getBitmap, so drawDim, and any direct call to drawBeamSection or drawReo, needs getBitmap
 * to have run first on the same instance.
 */
using System;
using Android.Graphics;

namespace BeamDesign
{
    public class Cbeambitmap
    {
        public Canvas canvas;
        public Bitmap mbitmap_final;
        public float mfB;
        public float mfH;
        public float mfcover;
        public float mfDB;
        public float mfdtie;
        public float mfclearspacing;
        public int mbitmapWidth;
        public int mbitmapHeight;
        /// <summary>
        /// Bar count per layer, index 0 being the bottom layer; drawReo sums these to size its
        /// point array.
        /// </summary>
        public int[] mfNumBarsPerLayer;
        public double mscale_geom;
        public float mx0;
        public float my0;
        public float mtxtht;
        public PointF[] mPtsBeam;
        public Paint mpaint;

        public Cbeambitmap(Bitmap bitmap, int txtht, MyDouble B, MyDouble H, MyDouble DB, MyDouble dtie, int[] numBarsPerLayer, MyDouble cover)
        {
            mbitmap_final = bitmap;
            mbitmapWidth = bitmap.Width;
            mbitmapHeight = bitmap.Height;
            // Pixels per millimetre, chosen so the larger of B and H spans 80% of the bitmap
            // width; for a 1000 px bitmap and a 300 x 600 section this gives 800/600 ≈ 1.333, so
            // the section draws 400 x 800 px.
            mscale_geom = mbitmapWidth * 0.8 / Math.Max(B.v, H.v);
            mtxtht = txtht;
            mfB = (float) (B.v * mscale_geom);
            mfH = (float) (H.v * mscale_geom);
            mfDB = (float) (DB.v * mscale_geom);
            mfdtie = (float) (dtie.v * mscale_geom);
            mfcover = (float) (cover.v * mscale_geom);
            mfNumBarsPerLayer = numBarsPerLayer;
            // Bitmap centre; the section and the bars are translated so the section is centred on
            // this point.
            mx0 = mbitmapWidth / 2f;
            my0 = mbitmapHeight / 2f;
            // Section corners in local pixel coordinates, clockwise from the top-left origin; only
            // corners 0 and 2 are read when drawing the rectangle.
            mPtsBeam = new PointF[4];
            mPtsBeam[0] = new PointF(0, 0);
            mPtsBeam[1] = new PointF(mfB, 0);
            mPtsBeam[2] = new PointF(mPtsBeam[1].X, mfH);
            mPtsBeam[3] = new PointF(mPtsBeam[0].X, mPtsBeam[2].Y);
        }

        public void drawBeamSection(Paint paint)
        {
            var pts = new float[4] { mPtsBeam[0].X, mPtsBeam[0].Y, mPtsBeam[2].X, mPtsBeam[2].Y };
            var BeamTransform = new Matrix();

            // Shifts the local origin so the rectangle's centre lands on (mx0, my0); with the
            // example above on a 1000 x 1000 bitmap the corners map to (300,100) and (700,900).
            BeamTransform.SetTranslate(mx0 - mfB / 2, my0 - mfH / 2);
            BeamTransform.MapPoints(pts);

            canvas.DrawRect(pts[0], pts[1], pts[2], pts[3], paint);
        }

        public void drawDim(MyDouble length,
            float extL1, 
            float dx, float dy, float dtheta,
            float scale_dimoverall)
        {
            float L = (float)(length.v * mscale_geom);
            // All arrow and text offsets scale with the text height: with mtxtht 30 and
            // scale_dimoverall 1, scale1 is 30, so extension lines overshoot by 15, arrowheads are
            // 30 long and 12 wide, and the extension gap is about 6.7.
            float scale1 = scale_dimoverall * mtxtht;
            float ah = scale1 / 2;
            float av = scale1 / 2.5f;
            float dist_arrow = scale1 / 4.5f;
            float txt_dist = scale1 * 1f;

            // The dimension is built in local coordinates along the x axis from 0 to L, with the
            // dimension line at y = extL1; each arrowhead is two strokes from an end point,
            // txt_dist back along the line and av/2 to either side.
            var mPtsDimension = new PointF[13];
            mPtsDimension[0] = new PointF(0f, 0f);
            mPtsDimension[1] = new PointF(L, 0f);

            mPtsDimension[2] = new PointF(0f, dist_arrow);
            mPtsDimension[3] = new PointF(0f, extL1);
            mPtsDimension[4] = new PointF(0f, mPtsDimension[3].Y + ah);
            mPtsDimension[5] = new PointF(txt_dist, mPtsDimension[3].Y - av / 2f);
            mPtsDimension[6] = new PointF(txt_dist, mPtsDimension[5].Y + av);

            mPtsDimension[7] = new PointF(mPtsDimension[1].X - txt_dist, mPtsDimension[5].Y);
            mPtsDimension[8] = new PointF(mPtsDimension[7].X, mPtsDimension[6].Y);
            mPtsDimension[9] = new PointF(mPtsDimension[1].X, mPtsDimension[3].Y);
            mPtsDimension[10] = new PointF(mPtsDimension[1].X, mPtsDimension[4].Y);
            mPtsDimension[11] = new PointF(mPtsDimension[1].X, mPtsDimension[2].Y);

            // Seven segments as start/end pairs for DrawLines: the left and right extension lines,
            // the dimension line, then two strokes for each arrowhead.
            var cdim = new float[28];
            cdim[0] = mPtsDimension[2].X;
            cdim[1] = mPtsDimension[2].Y;
            cdim[2] = mPtsDimension[4].X;
            cdim[3] = mPtsDimension[4].Y;
            cdim[4] = mPtsDimension[10].X;
            cdim[5] = mPtsDimension[10].Y;
            cdim[6] = mPtsDimension[11].X;
            cdim[7] = mPtsDimension[11].Y;

            cdim[8] = mPtsDimension[3].X;
            cdim[9] = mPtsDimension[3].Y;
            cdim[10] = mPtsDimension[9].X;
            cdim[11] = mPtsDimension[9].Y;

            cdim[12] = mPtsDimension[3].X;
            cdim[13] = mPtsDimension[3].Y;
            cdim[14] = mPtsDimension[5].X;
            cdim[15] = mPtsDimension[5].Y;

            cdim[16] = mPtsDimension[3].X;
            cdim[17] = mPtsDimension[3].Y;
            cdim[18] = mPtsDimension[6].X;
            cdim[19] = mPtsDimension[6].Y;

            cdim[20] = mPtsDimension[7].X;
            cdim[21] = mPtsDimension[7].Y;
            cdim[22] = mPtsDimension[9].X;
            cdim[23] = mPtsDimension[9].Y;

            cdim[24] = mPtsDimension[8].X;
            cdim[25] = mPtsDimension[8].Y;
            cdim[26] = mPtsDimension[9].X;
            cdim[27] = mPtsDimension[9].Y;

            // Copies mpaint so the text size, alignment and fill style do not change the paint
            // used for the lines.
            var paintshifted = new Paint(mpaint);
            paintshifted.TextSize = mtxtht;
            paintshifted.TextAlign = Paint.Align.Center;
            paintshifted.SetStyle(Paint.Style.Fill);

            var strLength = length.ToString();
            // pts_src is the dimension line itself; pts_txt runs outward from the right end by the
            // text width plus scale1 and serves as a leader when the label does not fit between
            // the ends.
            var pts_src = new float[4] { mPtsDimension[3].X, mPtsDimension[3].Y, mPtsDimension[9].X, mPtsDimension[9].Y };

            var widthOfTxt = paintshifted.MeasureText(strLength);
            mPtsDimension[12] = new PointF(mPtsDimension[9].X + widthOfTxt, mPtsDimension[9].Y);

            var pts_txt = new float[4] { mPtsDimension[9].X, mPtsDimension[9].Y, mPtsDimension[12].X + scale1, mPtsDimension[12].Y};

            var dimtransform = new Matrix();
            // Rotation is applied before translation so the dimension turns about its own left
            // end, which then lands at (dx, dy).
            dimtransform.SetRotate(dtheta);
            dimtransform.MapPoints(cdim);
            dimtransform.MapPoints(pts_src);
            dimtransform.MapPoints(pts_txt);

            dimtransform.Reset();
            dimtransform.SetTranslate(dx, dy);
            dimtransform.MapPoints(cdim);
            dimtransform.MapPoints(pts_src);
            dimtransform.MapPoints(pts_txt);

            var dim_path = new Path();
            // Negative vertical offset lifts the text off its path; with scale1 30 this is 12.5
            // px.
            var txt_place = -0.41666666f * scale1;

            // For angles between 89 and 269 degrees the text path runs right to left so the label
            // reads upright instead of upside down.
            if (dtheta > 89 && dtheta < 269)
            {
                // Both values are pixels; when the text is at least as wide as the line, the label
                // goes on the leader, which is also stroked.
                if (L > widthOfTxt)
                {
                    dim_path.MoveTo(pts_src[2], pts_src[3]);
                    dim_path.LineTo(pts_src[0], pts_src[1]);
                }
                else
                {
                    dim_path.MoveTo(pts_txt[2], pts_txt[3]);
                    dim_path.LineTo(pts_txt[0], pts_txt[1]);
                    canvas.DrawLines(pts_txt, mpaint);
                }
            }
            else
            {
                if (L > widthOfTxt)
                {
                    dim_path.MoveTo(pts_src[0], pts_src[1]);
                    dim_path.LineTo(pts_src[2], pts_src[3]);
                }
                else
                {
                    dim_path.MoveTo(pts_txt[0], pts_txt[1]);
                    dim_path.LineTo(pts_txt[2], pts_txt[3]);
                    canvas.DrawLines(pts_txt, mpaint);
                }
            }
            canvas.DrawLines(cdim, mpaint);
            canvas.DrawTextOnPath(length.ToString(), dim_path, 0, txt_place, paintshifted);
        }

        public void drawReo(Paint paint)
        {
            // Distance from a section face to the centre of a corner bar: cover plus tie plus half
            // a main bar.
            float dist_FS = mfcover + mfdtie + (mfDB / 2);
            // Centre gap that spreads the bottom layer's bars between the two corner positions;
            // every layer uses this same gap starting from the left, so a shorter layer sits to
            // the left.
            float gap_bet_bars = (mfB - dist_FS * 2) / (mfNumBarsPerLayer[0] - 1f);
            // Vertical layer pitch, max(25 mm + DB, 2 DB) with 25 mm converted to pixels, the same
            // rule the design uses for bardist.
            float layerspacing = (float)Math.Max(25 * mscale_geom + mfDB, 2 * mfDB);

            int totalNumBars = 0;
            for (int i=0; i<mfNumBarsPerLayer.Length;i++)
            {
                totalNumBars += mfNumBarsPerLayer[i];
            }

            // Interleaved x,y pairs for every bar, the layout Matrix.MapPoints expects.
            float[] pos = new float[2 * totalNumBars];

            int n = 0;
            for (int i = 0; i < mfNumBarsPerLayer.Length; i++)
            {
                for (int j = 0; j < mfNumBarsPerLayer[i]; j++)
                {
                    pos[n] = j * gap_bet_bars;
                    // Layer 0 gets the largest y, so it is the lowest layer; with 3 layers the
                    // local y values are 2s, s and 0 for pitch s.
                    pos[n + 1] = (mfNumBarsPerLayer.Length - 1) * layerspacing - i * layerspacing;
                    n += 2;
                }
            }

            var reoTransform = new Matrix();

            // Places the first bar of layer 0 dist_FS in from the left face and dist_FS above the
            // bottom face: its local y of 2s plus my0 + mfH/2 - dist_FS - 2s gives bottom face
            // minus dist_FS.
            reoTransform.SetTranslate(
                mx0 - mfB / 2 + dist_FS, 
                my0 + mfH / 2 - (dist_FS + (mfNumBarsPerLayer.Length - 1) * layerspacing));

            reoTransform.MapPoints(pos);

            n = 0;            
            for (int i = 0; i < mfNumBarsPerLayer.Length; i++ )
            {
                for (int j = 0; j < mfNumBarsPerLayer[i]; j++)
                {
                    canvas.DrawCircle(pos[n], pos[n + 1], mfDB / 2, paint);
                    n += 2;
                }
            }
        }

        public Bitmap getBitmap()
        {
            Color beamcolor = Color.Rgb(0, 122, 193);

            canvas = new Canvas(mbitmap_final);

            mpaint = new Paint();
            mpaint.AntiAlias = true;

            // Clears the bitmap to fully transparent so earlier contents do not show through.
            canvas.DrawARGB(0, 0, 0, 0);

            // The outline is drawn twice with one paint, first filled white and then stroked in
            // the beam colour, giving a white section with a coloured border.
            mpaint.Color = Color.White;
            mpaint.SetStyle(Paint.Style.Fill);
            drawBeamSection(mpaint);
            mpaint.Color = beamcolor;
            mpaint.SetStyle(Paint.Style.Stroke);
            drawBeamSection(mpaint);

            mpaint.SetStyle(Paint.Style.Fill);
            mpaint.Color = beamcolor;
            drawReo(mpaint);
            
            return mbitmap_final;
        }
    }
}
