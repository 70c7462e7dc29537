/*
 * Designs a singly reinforced rectangular beam and reports the result. The constructor does all of
 * the work, and the properties and GetDesignReport only read the fields it leaves behind. For
 * flexure it starts at minDB in DBlist and tries each larger diameter in turn. For each one it
 * estimates a bar count, splits the bars into layers sized by GetMaxbarsperlayer, then adds bars
 * or layers until the capacity check passes. The shear step reuses the last effective depth d1 to
 * get Vc, the required Vs and a tie spacing. Each problem adds a message to _errormsg, and some of
 * them end the constructor early.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeamDesign
{
    /// <summary>
    /// All design work happens once, in the constructor; the members only expose or format the
    /// state it stored.
    /// </summary>
    public class ACI318Beam : ConcreteBeam
    {
        /// <summary>
        /// Holds the main bar diameter most recently tried, which is the chosen one when a moment
        /// solution is found.
        /// </summary>
        MyDouble mDB;
        MyDouble mdtie;
        MyDouble mphiMn;
        MyDouble mTieSpacing;
        MyDouble mFc;
        MyDouble mFymain;
        MyDouble mFytie;
        MyDouble mVc;
        MyDouble mVs;
        MyDouble mMu;
        MyDouble mVu;
        MyDouble mClearCover;
        MyDouble mClearSpacing;
        MyDouble mB;
        MyDouble mH;
        /// <summary>
        /// final compression block
        /// </summary>
        MyDouble mafinal;
        /// <summary>
        /// Recomputed for every diameter tried, because d1 changes with the bar size.
        /// </summary>
        MyDouble mAsmin;
        /// <summary>
        /// Entry 0 is the layer at depth d1 nearest the tension face, and each later entry sits one
        /// layerspacing higher.
        /// </summary>
        List<int> mNumbarsPerLayerList;
        bool mMomentSolutionFound;
        int mmaxbarsperlayer;
        /// <summary>
        /// Messages are kept in the order they occur; GetErrorMsg joins them.
        /// </summary>
        List<string> _errormsg;
        /// <summary>
        /// Neutral axis depth, fixed so the steel at d1 reaches met at the moment the concrete
        /// reaches mec.
        /// </summary>
        double mc;
        double mec;
        double met;
        int mNumTieLegs;
        bool mShearDesignOK;
        /// <summary>
        /// Index of mindtie within DBlist; it stays 0 if no match is found. The report reads
        /// barlist at this index, so barlist must be ordered like DBlist.
        /// </summary>
        int miTie;
        /// <summary>
        /// Index into DBlist of the main bar; after the constructor it points at the last diameter
        /// tried.
        /// </summary>
        int mibar;
        public ACI318Beam(int maxlayers, MyDouble b, MyDouble h, MyDouble co, MyDouble clrspacing, MyDouble[] DBlist, 
            MyDouble minDB, MyDouble mindtie, MyDouble fc, MyDouble fymain, MyDouble fytie, MyDouble Mu, MyDouble Vu, 
            int n_leg_sheartie)
        {
            this.mB = b;
            this.mH = h;
            this._errormsg = null;
            this.mClearCover = co;
            this.mClearSpacing = clrspacing;
            this.mMu = Mu;
            this.mVu = Vu;
            this.mFc = fc; 
            this.mFymain = fymain;
            this.mFytie = fytie;
            this.mNumTieLegs = n_leg_sheartie;

            // These two strains fix mc at 0.003/0.007 ≈ 0.4286 of d1 for every diameter.
            this.mec = 0.003;
            this.met = 0.004;

            double E = 200000;
            // The factor is 0.85 up to 4 ksi and falls 0.05 per ksi above that, with a floor of
            // 0.65; for example, 6 ksi gives 0.75 and 8 ksi gives 0.65.
            double beta = fc.dblUnit(Unit.ksi) > 4 ? Math.Max(0.65, 0.85 - 0.05 * (fc.dblUnit(Unit.ksi) - 4)) : 0.85;
            
            this._errormsg = new List<string>();
            // This returns before any result field or list is set; only _errormsg exists
            // afterwards.
            if (maxlayers < 1)
            {
                this._errormsg.Add("maximum number of layers cannot be zero\n\n");
                return;
            }
            int nNBarMain = DBlist.Length;
            // If minDB is not in DBlist, mibar ends at DBlist.Length, the flexure loop never runs
            // and d1 stays 0.
            for (mibar = 0; mibar < nNBarMain; mibar++)
            {
                if (minDB.isEqual(DBlist[mibar])) break;
            }
            //get min number of possible tie bars
            for (int i = 0; i < nNBarMain; i++)
            {
                if (mindtie.isEqual(DBlist[i])) { miTie = i; break; }
            }
            this.mphiMn = new MyDouble(0, Unit.kNm);
            this.mdtie = mindtie;
            this.mNumbarsPerLayerList = new List<int>();
            double fstress;
            double d1 = 0;
            // Each pass tries one diameter, and the loop stops at the first diameter whose layout
            // passes the capacity check.
            while (!mMomentSolutionFound && mibar < nNBarMain)
            {
                // The design stress is the lesser of fymain and met×E = 0.004×200000 = 800.
                fstress = Math.Min(fymain.v, met * E);
                this.mDB = DBlist[mibar];
                // Effective depth to the bottom layer; for example, h 500, cover 40, tie 10 and
                // bar 20 give 500−40−10−10 = 440.
                d1 = h.v - co.v - this.mdtie.v - this.mDB.v / 2;
                this.mc = (d1 * mec) / (mec + met);
                double a0 = beta * mc;
                // The minimum steel ratio is the larger of 200/fy and 3√fc/fy, with fc and fy in
                // psi. At 4000 psi, 3√4000 ≈ 189.7, so 200/fy governs; with fy = 60000 that is
                // 0.00333 times b×d1.
                this.mAsmin = new MyDouble(Math.Max(200 / fymain.dblUnit(Unit.psi), 3 * Math.Sqrt(fc.dblUnit(Unit.psi)) / fymain.dblUnit(Unit.psi)) * b.v * d1, Unit.mm2);
                // A first estimate of the steel area, using the lever arm d1 − a0/2, but never
                // less than the minimum area.
                double Ast = Math.Max((Mu.v / (fstress * (d1 - a0 / 2))), mAsmin.v);
                double Asbar = Math.PI / 4 * Math.Pow(this.mDB.v, 2);
                // The count is rounded up and never below two; for example, Ast 1500 with 20 mm
                // bars (314.16 each) gives 4.77, so 5 bars.
                int numbarsreqd = (int)Math.Max(2, Math.Round(Math.Ceiling(Ast / Asbar)));
                mmaxbarsperlayer = GetMaxbarsperlayer(b.v, co.v, clrspacing.v, mdtie.v, mDB.v);
                // Returning here skips the remaining diameters and the whole shear design.
                if (mmaxbarsperlayer < 2)
                {
                    this._errormsg.Add("Minimum of 2 rebar required. Increase beam width\n\n");
                    mMomentSolutionFound = false;                    
                    return;
                }
                // For example, 5 bars at 3 per layer give 2 layers; the count is capped at
                // maxlayers, so the first layout can hold fewer bars than numbarsreqd.
                int nlayers = Math.Min((int)Math.Round(Math.Ceiling((double)numbarsreqd / mmaxbarsperlayer)), maxlayers);
                // Centre-to-centre spacing between layers; a 20 mm bar gives max(45, 40) = 45.
                double layerspacing = Math.Max(25 + this.mDB.v, this.mDB.v * 2);
                this.mNumbarsPerLayerList.Clear();
                // All layers but the last are filled; the last takes the remainder, or a full
                // layer when the remainder is zero. For example, 5 bars at 3 per layer give [3,
                // 2], and 6 bars give [3, 3].
                for (int i = 0; i < nlayers - 1; i++) this.mNumbarsPerLayerList.Add(this.mmaxbarsperlayer);
                int rem = numbarsreqd % this.mmaxbarsperlayer;
                if(rem < 1) this.mNumbarsPerLayerList.Add(Math.Min(numbarsreqd,this.mmaxbarsperlayer));
                else this.mNumbarsPerLayerList.Add(Math.Min(rem, this.mmaxbarsperlayer));
                // Strain compatibility check. Each pass either succeeds, adds one bar to the last
                // layer, opens a new layer with one bar, or gives up on this diameter.
                while (true)
                {
                    double sumdAst = 0;
                    double sumST = 0;
                    for (int i = 0; i < nlayers; i++)
                    {

                        double nAst = Asbar * mNumbarsPerLayerList[i];

                        // Layers stack upward from the bottom layer, one layerspacing apart.
                        double d = d1 - i * layerspacing;

                        // Strain varies linearly from mec at the top fibre through zero at mc; a
                        // layer above mc gets a negative strain, so its force reduces both sums.
                        double strain = (mec / mc) * (d - mc);

                        double stress = Math.Min(fymain.v, strain * E);

                        double ST = stress * nAst;

                        sumdAst += ST * d;
                        sumST += ST;
                    }
                    // Force equilibrium: the depth at which 0.85·fc·a·b equals the total steel
                    // force.
                    double afinal = sumST / (0.85 * mFc.v * b.v);
                    this.mafinal = new MyDouble(afinal, Unit.mm);
                    // Moments are taken about the top fibre: the steel forces times their depths,
                    // minus the concrete force times a/2, times 0.9. Dividing by 1000 twice gives
                    // the value wrapped as kNm.
                    double phiMnval = 0.9 * (sumdAst - 0.85 * fc.v * afinal * b.v * (afinal / 2)) / 1000 / 1000;
                    this.mphiMn = new MyDouble(phiMnval, Unit.kNm);
                    // The capacity must exceed Mu, and the block must stay shallower than a0 so
                    // the assumed steel strain is still reached.
                    mMomentSolutionFound = mphiMn.v > Mu.v && afinal < a0;

                    // add bar to last layer if not found
                    bool bchk = !mMomentSolutionFound && mNumbarsPerLayerList[nlayers - 1] < mmaxbarsperlayer;
                    // Bars are added one at a time to the last layer until it reaches
                    // mmaxbarsperlayer.
                    if(bchk) mNumbarsPerLayerList[nlayers - 1] += 1;
                    //proceed to create new layer
                    if (!bchk)
                    {
                        if (!mMomentSolutionFound)
                        {
                            // Once nlayers passes maxlayers, no new layer is added and the break
                            // below moves the search to the next diameter.
                            nlayers++;
                            if (nlayers < maxlayers + 1)
                            {
                                mNumbarsPerLayerList.Add(1);
                            }
                        }
                        if (mMomentSolutionFound || nlayers >= maxlayers + 1)
                        {
                            break;
                        }
                    }
                }
                // The next diameter rebuilds the layer list from scratch.
                mibar++;
            }
            // Steps back from the final increment so mibar indexes the diameter last tried,
            // matching mDB.
            mibar--;
            if (!mMomentSolutionFound) this._errormsg.Add("Beam size/reinforcement combination\n " +
                "inadequate for bending moment\n\n");
            //shear
            double lambda = 1;
            //concrete capacity
            this.mVc = new MyDouble(2 * lambda * Math.Sqrt(fc.dblUnit(Unit.psi)) * b.dblUnit(Unit.@in) * d1 / 25.4, Unit.lbf);
            //adhering tie rebar area for a section with a number of legs
             MyDouble ATie = new MyDouble(n_leg_sheartie * Math.PI / 4 * mindtie.v * mindtie.v, Unit.mm2);
            //maximum tie spacing = yield stress/(psi) * (tie area)/(in2)/(beam width)/(in) /(0.75sqrt(fc)/(psi) 
            MyDouble tiespacingmax = new MyDouble(ATie.dblUnit(Unit.in2) * fytie.dblUnit(Unit.psi) /
                (0.75 * Math.Sqrt(fc.dblUnit(Unit.psi)) * b.dblUnit(Unit.@in)), Unit.@in);
            //maximum tie spacing based on the eqn. Avfy / 50bw
            MyDouble tiespacingmax2 = new MyDouble(ATie.dblUnit(Unit.in2) * fytie.dblUnit(Unit.psi) / (50 * b.dblUnit(Unit.@in)), Unit.@in);
            //shear strength attributed to shear reinforcement
            double phiVs = 0.75;
            this.mVs = new MyDouble(Math.Max(0.001,Vu.v / phiVs - this.mVc.v), Unit.N);

            //maximum shear reinforcement capacity Vs
            MyDouble VsMax = new MyDouble(8 * Math.Sqrt(fc.dblUnit(Unit.psi)) * b.dblUnit(Unit.@in) * d1 / 25.4, Unit.lbf);
            this.mShearDesignOK = this.mVs.v < VsMax.v;

            if (!this.mShearDesignOK)
            {
                this._errormsg.Add("Concrete section is inadequate for shear (web crushing), clause 11.4.7.9\n\n");
                return;
            }
            if (n_leg_sheartie > 0)
            {
                double MaxSpacing = ATie.v * fytie.v ;
                // This is the spacing that delivers the required Vs, from Vs = Av·fy·d/s.
                MaxSpacing = MaxSpacing / mVs.v * d1;
                double finaltiespacing = Math.Min(tiespacingmax.v, tiespacingmax2.v); 
                finaltiespacing = Math.Min(finaltiespacing, MaxSpacing);
                // Below half of VsMax the spacing limit is min(d/2, 24 in = 609.6 mm); otherwise
                // it is min(d/4, 12 in = 304.8 mm).
                if (mVs.v < VsMax.v / 2)
                {
                    finaltiespacing = Math.Min(finaltiespacing, d1 / 2);
                    finaltiespacing = Math.Min(finaltiespacing, 24 * 25.4);
                }
                else
                {
                    finaltiespacing = Math.Min(finaltiespacing, d1 / 4);
                    finaltiespacing = Math.Min(finaltiespacing, 12 * 25.4);
                }
                this.mTieSpacing = new MyDouble(finaltiespacing, Unit.mm);
                //reevaluate vs using tie spacing
                this.mVs = new MyDouble(ATie.v * fytie.v * d1 / finaltiespacing, Unit.N);
            }
            else
            {
                // mTieSpacing stays null on this path, so the report leaves the shear details out.
                this._errormsg.Add("number of tie legs crossing\nthe shear plane cannot be zero\n\n");
            }
        }
        /// <summary>
        /// gets the max number of bars that fit in one layer
        /// </summary>
        int GetMaxbarsperlayer(double b, double c, double clrspacing, double db, double DB)
        {
            // Distance between the centres of the two outermost bars.
            double wpath = b - 2 * (c + db + DB / 2);
            double barspacing1 = Math.Max(clrspacing + DB, 2 * DB);
            return (int)Math.Round(Math.Floor(wpath / barspacing1) + 1);
        }
        public override int[] NumBarsPerLayer
        {
            // Returns a copy, so callers cannot change the stored layout.
            get { return mNumbarsPerLayerList.ToArray(); }
        }
        public override MyDouble MainBar
        {
            get { return mDB; }
        }
        /// <summary>
        /// gets eror message on problems encountered during designs
        /// </summary>
        public override string GetErrorMsg
        {
            get
            {
                // Returns null when there are no messages, so appending it to the report adds
                // nothing.
                if (_errormsg.Count < 1) return null;
                string presult = "\nERROR MESSAGE\n";
                foreach (var item in _errormsg)
                {
                    presult += item;
                }
                return presult;
            }
        }
        public int Mmaxbarsperlayer { get => mmaxbarsperlayer; set => mmaxbarsperlayer = value; }

        /// <summary>
        /// Only formats stored results; every value comes from the constructor.
        /// </summary>
        public override string GetDesignReport(Unit usecdim, Unit uforce, Unit umoment, string DIA, MyDouble[] barlist)
        {
            string phi = "φ";
            double phi_shear = 0.75;
            string presult = "";
            presult = 
                "SINGLY REINFORCED BEAM DESIGN\nDesign code: ACI 318-08" +
            "\n\nDESIGN PARAMETERS" +
                "\nBeam width = " + mB.toUnit(usecdim) +
                "\nBeam depth = " + mH.toUnit(usecdim) +
                "\nMaximum Concrete strain = " + mec.ToString() +
                "\nMaximum tensile strain = " + Util.r2str(met, 6) +
                "\nMinimum clear cover to tie bar = " + this.mClearCover.toUnit(usecdim) +
                "\nMinimum clear spacing of main bar = " + this.mClearSpacing.toUnit(usecdim) +
                "\nMinimum area of main bar = " + this.mAsmin?.toUnit(usecdim == Unit.@in ? Unit.in2 : Unit.mm2) +
                "\nConcrete cylinder strength = " + mFc +
                "\nMain bar yield stress = " + mFymain +
                "\nShear tie yield stress = " + mFytie + "\n";
            string presult2 = "\nMOMENT DESIGN\n";
            if(mMomentSolutionFound)
            {
                presult2 += "Main bar diameter = " + mDB.toUnit(usecdim) +
                    "\nnumber of bars in each layer:\n";
                for (int i = 0; i < this.mNumbarsPerLayerList.Count; i++)
                {
                    presult2 += "  layer " + i.ToString() + " = " + mNumbarsPerLayerList[i].ToString()+"\n";
                }
                presult2 += "Depth of compression block = " + mafinal.toUnit(usecdim) + "\n";
                presult2 += "Moment capacity, "+ phi + "Mn = " + mphiMn.toUnit(umoment) +
                    "\nUltimate design moment, Mu = " + mMu.toUnit(umoment) + "\n\n";
            }
            string presult3 = "\nSHEAR DESIGN\n";
            //for web reinforcement design
            if (this.mShearDesignOK && this.mTieSpacing != null)
            {
                string ts = barlist[miTie].toUnit(usecdim).ToString();
                string ms = this.mTieSpacing.toUnit(usecdim).ToString();
                // Both shear capacities are multiplied by 0.75 here for display; the stored values
                // are unfactored.
                MyDouble phiVc = new MyDouble(phi_shear * this.mVc.v, Unit.N);
                string s = phiVc.toUnit(uforce).ToString();
                MyDouble phiVsMy = new MyDouble(phi_shear * this.mVs.v, Unit.N);
                string s2 = phiVsMy.toUnit(uforce).ToString();
                presult3 += "Shear tie size = " + ts +
                    "\nNumber of shear tie legs\ncrossing the shear plane = " + mNumTieLegs.ToString() +
                    "\nMaximum shear tie spacing = " + ms +
                    "\nDesign Shear, Vu = " + mVu.toUnit(uforce) + 
                    "\nConcrete capacity, "+ phi + "Vc = " + s + 
                    "\nShear reinforcement, " + phi + "Vs = " + s2 + "\n\n";
            }
            // Any error messages follow the design sections.
            return presult + presult2 + presult3 + this.GetErrorMsg;
        }

    }
    
}
