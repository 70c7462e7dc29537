/*
 * Designs a singly reinforced rectangular beam using AS3600-2009 factors. The constructor runs the
 * whole design, and later members only read what it stored. The flexure search matches the
 * ACI318Beam one: walk DBlist upward from minDB, lay out bars per layer, and add bars or layers
 * until the capacity and block-depth check passes. Here the neutral axis is fixed at 0.36 of d1,
 * and the stress-block and capacity factors are derived from fc and that ratio. The shear step
 * uses the final bar layout and d1 to get the concrete capacity, checks web crushing, and sizes
 * the tie spacing, adding messages to _errormsg on failure.
 */
using System;
using System.Collections.Generic;
namespace BeamDesign
{
    /// <summary>
    /// All calculations run in the constructor, and GetDesignReport depends on fields that early
    /// returns can leave null.
    /// </summary>
    public class AS3600_09 : ConcreteBeam
    {
        MyDouble mDB;
        MyDouble mdb;
        MyDouble mphiMn;
        MyDouble mTieSpacing;
        MyDouble mFc;
        MyDouble mFymain;
        MyDouble mFytie;
        MyDouble mMu;
        MyDouble mVu;
        /// <summary>
        /// Set only when a tie spacing is found, together with mTieSpacing.
        /// </summary>
        MyDouble mphiVus;
        /// <summary>
        /// Stores the concrete shear capacity already multiplied by 0.7; the unfactored value is
        /// used only inside the constructor.
        /// </summary>
        MyDouble mphiVuc;
        MyDouble mClearSpacing;
        MyDouble mClearCover;
        MyDouble mB;
        MyDouble mH;
        /// <summary>
        /// final compression block
        /// </summary>
        MyDouble mafinal;
        MyDouble mAsmin;
        List<int> mNumbarsPerLayerList;
        bool mMomentSolutionFound;
        int mmaxbarsperlayer;
        List<string> _errormsg;
        double mc;
        double mec;
        double met;
        int mNumTieLegs;
        /// <summary>
        /// Ends up indexing the last diameter tried; miTie stays 0 if mindb is not in DBlist.
        /// </summary>
        int mibar;
        int miTie;
        bool mShearDesignOK;
        public AS3600_09(int maxlayers, MyDouble b, MyDouble h, MyDouble co, MyDouble clrspacing,
            MyDouble[] DBlist, MyDouble minDB , MyDouble mindb, MyDouble fc, 
            MyDouble fymain, MyDouble fytie, MyDouble Mu, MyDouble Vu, 
            int n_leg_sheartie)
        {
            this.mB = b;
            this.mH = h;
            this.mMu = Mu;
            this.mVu = Vu;
            this.mFc = fc;
            this.mFymain = fymain;
            this.mFytie = fytie;
            this.mNumTieLegs = n_leg_sheartie;
            this.mClearCover = co;
            this.mClearSpacing = clrspacing;

            // Stress-block intensity, clamped to 0.67–0.85; fc 40 gives 0.88, clamped to 0.85, and
            // fc 65 gives 0.805.
            double beta = 1 - 0.003 * fc.v;
            if (beta < 0.67) beta = .67; else if (beta > 0.85) beta = .85;
            // Stress-block depth ratio; fc 32 gives 0.826 and fc 40 gives 0.77.
            double gam = 1.05 - 0.007 * fc.v; if (gam < 0.67) gam = 0.67; else if (gam > 0.85) gam = 0.85;
            double k = 0.36;
            // 1.0833… equals 13/12, so k = 0.36 gives 1.19 − 0.39 = 0.80, which lies at the upper
            // clamp.
            double phi = 1.19 - 1.0833333333333333 * k; if (phi < 0.6) phi = 0.6; else if (phi > 0.8) phi = 0.8;
            //AS3600-2009
            this.mec = 0.003;
            // This gives met = (0.003 − 0.00108)/0.36 ≈ 0.005333, so mec/(mec + met) = 0.36 and mc
            // lands at 0.36·d1.
            this.met = (this.mec - this.mec * k) / k;
            double E = 200000;

            this._errormsg = new List<string>();
            if (maxlayers < 1)
            {
                this._errormsg.Add("maximum number of layers cannot be zero\n\n");
                return;
            }
            int nNBarMain = DBlist.Length;
            for (mibar = 0; mibar < nNBarMain; mibar++)
            {
                if (minDB.isEqual(DBlist[mibar])) break;
            }
            //get min number of possible tie bars
            for (int i = 0; i < nNBarMain; i++)
            {
                if (mindb.isEqual(DBlist[i])) { miTie = i; break; }
            }
            this.mphiMn = new MyDouble(0, Unit.kNm);
            this.mdb = mindb;
            this.mNumbarsPerLayerList = new List<int>();
            double d1 = 0.0;
            while (!mMomentSolutionFound && mibar < nNBarMain)
            {
                // The lesser of fymain and met×E ≈ 1066.7.
                double fstress = Math.Min(fymain.v, met * E);
                this.mDB = DBlist[mibar];
                d1 = h.v - co.v - this.mdb.v - this.mDB.v / 2;
                this.mc = (d1 * mec) / (mec + met);
                double a0 = gam * mc;
                
                double fctf = 0.6 * Math.Sqrt(fc.v);
                // The minimum area is 0.2·(h/d)²·fctf/fy·b·d, with fctf = 0.6√fc; fc 32 gives fctf
                // ≈ 3.39.
                this.mAsmin = new MyDouble(0.2 * Math.Pow(h.v/d1,2) * fctf / fymain.v * b.v * d1, Unit.mm2);
                double Ast = Math.Max((Mu.v / (fstress * (d1 - a0 / 2))), mAsmin.v);
                double Asbar = Math.PI / 4 * Math.Pow(this.mDB.v, 2);
                int numbarsreqd = (int)Math.Max(2,Math.Round(Math.Ceiling(Ast / Asbar)));
                mmaxbarsperlayer = getMaxbarsperlayer(b.v, co.v, clrspacing.v, mdb.v, mDB.v); 
                // Stops only when not even one bar fits, so a single-bar layer is allowed to
                // continue.
                if(mmaxbarsperlayer < 1)
                {
                    this._errormsg.Add("Minimum of 2 rebar required. Increase beam width\n\n");
                    mMomentSolutionFound = false;
                    return;
                }
                int nlayers = Math.Min((int)Math.Round(Math.Ceiling((double)numbarsreqd / mmaxbarsperlayer)), maxlayers);
                double layerspacing = Math.Max(25 + this.mDB.v, this.mDB.v * 2);
                this.mNumbarsPerLayerList.Clear();
                for (int i = 0; i < nlayers - 1; i++) this.mNumbarsPerLayerList.Add(this.mmaxbarsperlayer);
                int rem = numbarsreqd % this.mmaxbarsperlayer;
                // The last layer takes the remainder, or a full layer when the count divides
                // evenly; for example, 7 bars at 3 per layer give [3, 3, 1].
                if (rem < 1) this.mNumbarsPerLayerList.Add(Math.Min(numbarsreqd, this.mmaxbarsperlayer));
                else this.mNumbarsPerLayerList.Add(Math.Min(rem, this.mmaxbarsperlayer));
                while (true)
                {
                    double sumdAst = 0;
                    double sumST = 0;
                    for (int i = 0; i < nlayers; i++)
                    {

                        double nAst = Asbar * mNumbarsPerLayerList[i];

                        double d = d1 - i * layerspacing;

                        // Linear strain with mec at the top fibre and the neutral axis at mc;
                        // layers above mc contribute negative force.
                        double strain = (mec / mc) * (d - mc);

                        double stress = Math.Min(fymain.v, strain * E);

                        double ST = stress * nAst;

                        sumdAst += ST * d;
                        sumST += ST;
                    }
                    // Equilibrium uses beta·fc as the block stress, unlike the fixed 0.85 in
                    // ACI318Beam.
                    double afinal = sumST / (beta * mFc.v * b.v);
                    this.mafinal = new MyDouble(afinal, Unit.mm);
                    // The capacity factor phi replaces ACI's 0.9; the moment is taken about the
                    // top fibre and divided by 1000 twice for kNm.
                    double phiMnval = phi * (sumdAst - beta*fc.v * afinal * b.v * (afinal / 2)) / 1000 / 1000;
                    this.mphiMn = new MyDouble(phiMnval, Unit.kNm);
                    mMomentSolutionFound = mphiMn.v > Mu.v && afinal < a0;

                    // add bar to last layer if not found
                    bool bchk = !mMomentSolutionFound && mNumbarsPerLayerList[nlayers - 1] < mmaxbarsperlayer;
                    if (bchk) mNumbarsPerLayerList[nlayers - 1] += 1;
                    //proceed to create new layer
                    if (!bchk)
                    {
                        if (!mMomentSolutionFound)
                        {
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
                mibar++;
            }
            // Undoes the final increment so mibar matches mDB.
            mibar--;
            if (!mMomentSolutionFound) this._errormsg.Add("Section and reinforcement size combination\n " +
                "inadequate for bending moment\n\n");
            //shear AS3600_2009
            double phi2 = 0.7;
            // d1/1000 expresses depth in metres; d1 = 440 gives 1.1×1.16 = 1.276, and the factor
            // never drops below 1.1.
            double beta1 = Math.Max(1.1, 1.1 * (1.6 - d1/1000));
            // The cube root of fc is capped at 4; fc 40 gives about 3.42.
            double fcv = Math.Min(4, Math.Pow(fc.v,1.0/3.0));
            double sumAstotal = 0;
            // Total main steel of the final layout; this is empty and gives 0 if the flexure loop
            // never ran.
            for (int i = 0; i < this.mNumbarsPerLayerList.Count; i++)
            {
                double abar = Math.PI / 4 * Math.Pow(this.mDB.v, 2);
                sumAstotal += abar * this.mNumbarsPerLayerList[i];
            }
             double Vuc = beta1 * b.v * d1 * fcv * Math.Pow(sumAstotal/b.v/d1, 1.0/3.0);  
            this.mphiVuc = new MyDouble(phi2 * Vuc, Unit.N);
            double Vumax = 0.2 * fc.v * b.v * d1;
            // Web crushing check: Vu/0.7 must stay below 0.2·fc·b·d.
            this.mShearDesignOK = Vumax > mVu.v / phi2;
            
            if (!this.mShearDesignOK)
            {
                this._errormsg.Add("Concrete section is in adequate for shear (web crushing), clause 8.2.6\n\n");
                return;
            }
            if (mNumTieLegs > 0)
            {
                double ATie = Math.PI / 4 * Math.Pow(this.mdb.v, 2) * mNumTieLegs;

                // These are the spacings at which the tie area just meets the 0.06√fc·b·s/fy and
                // 0.35·b·s/fy minimums. The result is then capped at 0.5·d1 and 300.
                double MaxSpacing1 = ATie / (0.06 * Math.Sqrt(fc.v) * b.v) * mFytie.v;
                double MaxSpacing2 = ATie * mFytie.v / (0.35*b.v);
                double MaxSpacing = Math.Min(MaxSpacing1, MaxSpacing2);
                MaxSpacing = Math.Min(MaxSpacing, 0.5 * d1);
                MaxSpacing = Math.Min(MaxSpacing, 300);
                // Floored at 0.001 so the division on the next line stays finite when concrete
                // alone carries the shear.
                double Vs = Math.Max(0.001,mVu.v / phi2 - Vuc);
                double s = ATie * fytie.v * d1 / Vs;
                // Uses the smaller of the strength spacing and the limit spacing; phiVus is then
                // evaluated at that spacing, so it is at least the required value.
                this.mTieSpacing = new MyDouble(Math.Min(s, MaxSpacing), Unit.mm);
                mphiVus = new MyDouble(phi2 * ATie * fytie.v * d1 / mTieSpacing.v, Unit.N);
            }
            else
            {
                // mTieSpacing and mphiVus stay null here, and the report skips the shear details.
                this._errormsg.Add("number of tie legs crossing\nthe shear plane cannot be zero\n\n");
            }
        }
        /// <summary>
        /// gets the max number of bars per layer based on selected design code's clear spacing
        /// </summary>
        int getMaxbarsperlayer(double b, double c, double clrspacing, double db,
            double DB)
        {

            // b 300, cover 40, tie 10 and bar 20 give a path of 180 and a pitch of 45, so 5 bars.
            double wpath = b - 2 * (c + db + DB / 2);
            double barspacing1 = Math.Max(clrspacing + DB, 2 * DB);
            return (int)Math.Round(Math.Floor(wpath / barspacing1) + 1);
        }
        public override int[] NumBarsPerLayer
        {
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
                // Null when no messages were added, so the report gets nothing appended.
                if (_errormsg.Count < 1) return null;
                string presult = "\nERROR MESSAGE\n";
                foreach (var item in _errormsg)
                {
                    presult += item;
                }
                return presult;
            }
        }
        public override string GetDesignReport(Unit usecdim, Unit uforce, Unit umoment, string DIA, MyDouble[] barlist)
        {
            string phi = "φ";
            string presult = "";
            presult = 
                "SINGLY REINFORCED BEAM DESIGN\nDesign code: AS3600-09" +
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
                    presult2 += "  layer " + i.ToString() + " = " + mNumbarsPerLayerList[i].ToString() + "\n";
                }
                presult2 += "Depth of compression block = " + mafinal.toUnit(usecdim) + "\n";
                presult2 += "Moment capacity, " + phi + "Mn = " + mphiMn.toUnit(umoment) +
                    "\nUltimate design moment, Mu = " + mMu.toUnit(umoment) + "\n\n";
            }
            string presult3 = "\nSHEAR DESIGN\n";
            // mphiVus is set together with mTieSpacing, so checking mTieSpacing also guards
            // mphiVus.
            if (this.mShearDesignOK && this.mTieSpacing != null)
            {
                string ts = barlist[miTie].toUnit(usecdim).ToString();
                string ms = this.mTieSpacing.toUnit(usecdim).ToString();
                presult3 += "Shear tie size = " + ts +
                    "\nNumber of shear tie legs\ncrossing the shear plane = " + mNumTieLegs.ToString() +
                    "\nMaximum shear tie spacing = " + ms +
                    "\nDesign Shear, Vu = " + mVu.toUnit(uforce) +
                    "\nConcrete capacity, " + phi + "Vc = " + mphiVuc.toUnit(uforce) +
                    "\nShear reinforcement, " + phi + "Vs = " + mphiVus.toUnit(uforce) + "\n\n";
            }

            return presult + presult2 + presult3 + this.GetErrorMsg;
        }

    }
}
