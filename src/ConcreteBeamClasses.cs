/*
 * Designs a singly reinforced rectangular concrete beam for a bending moment and a shear force,
 * then turns the outcome into a text report. ConcreteBeam is the abstract face callers use, while
 * EuroCode2 does all the work in its constructor. It tries main bar diameters from the given
 * minimum onward, adding bars layer by layer until the strain-based moment capacity exceeds Mu,
 * then sizes the shear tie spacing with a variable strut angle. Failures are queued as messages,
 * not thrown, and GetErrorMsg and GetDesignReport read them afterwards. MyDouble carries each
 * quantity with its unit, and its v property gives the millimetre, newton and MPa based values the
 * design formulas use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BeamDesign
{
    public abstract class ConcreteBeam
    {
        protected ConcreteBeam()
        {

        }

        public abstract int[] NumBarsPerLayer { get; }   //num bars per layer

        public abstract MyDouble MainBar { get; }   //main bar diameter chosen by the design

        public abstract string GetErrorMsg { get; } //messge to be shown for error

        public abstract string GetDesignReport(Unit usecdim, Unit uforce, Unit umoment, string DIA, MyDouble[] barlist); //design report
    }

    /// <summary>
    /// All results are computed once in the constructor and kept in the fields below; the
    /// properties and the report only read them, so new input needs a new instance.
    /// </summary>
    class EuroCode2 : ConcreteBeam
    {      
        private MyDouble mDB;
        private MyDouble mdb;
        private MyDouble mphiMn;
        private MyDouble mMu;
        private MyDouble mVu;
        private MyDouble mTieSpacing;
        private MyDouble mFc;
        private MyDouble mFymain;
        private MyDouble mFytie;
        private MyDouble mVrds;
        private MyDouble mVrdc;

        private MyDouble mvEd;
        private MyDouble mvRdmax;
        private MyDouble mClearSpacing;
        private MyDouble mClearCover;
        private MyDouble mB;
        private MyDouble mH;
        private MyDouble mafinal;
        private MyDouble mAsmin;

        private List<int> mNumbarsPerLayerList;
        private bool mMomentSolutionFound;
        private int maxbarsperlayer;
        private int ibar;    //index of the selected main bar
        private int miTie;    //index of the selected tie bar
        private List<string> _errormsg;
        private int mNumTieLegs;
        private bool mShearDesignOK;

        /// <summary>
        /// Neutral axis depth used in the strain check, fixed at k1 times the effective depth of
        /// the bottom layer.
        /// </summary>
        private double mc;

        private double mec;   //maximum concrete strain
        private double met;   //ultimate steel strain

        //MPa, N, mm
        public EuroCode2(int maxlayers, MyDouble b, MyDouble h,
            MyDouble co, MyDouble clrspacing,
            MyDouble[] DBlist, MyDouble minDB, MyDouble mindb,
            MyDouble fck, MyDouble fymain, MyDouble fytie,
            MyDouble Mu, MyDouble Vu, int n_leg_sheartie)
        {
            mB = b;
            mH = h;
            mClearCover = co;
            mClearSpacing = clrspacing;
            mVu = Vu;
            mMu = Mu;

            mFc = fck;            
            mFymain = fymain;
            mFytie = fytie;
            mNumTieLegs = n_leg_sheartie;

            _errormsg = new List<string>();

            // With no layers allowed the constructor returns before any design, leaving both
            // success flags false, so the report shows only parameters and this message.
            if (maxlayers < 1)
            {
                _errormsg.Add("maximum number of layers cannot be zero\n\n");
                return;
            }

            double eta;
            double lambda;

            // Stress-block factors: below fck 50 the depth factor is 0.8 and the strength factor
            // 1; above it both fall linearly with floors of 0.7 and 0.8, e.g. fck 70 gives lambda
            // 0.75 and eta 0.9.
            if (fck.v <50)
            {
                lambda = 0.8;
                eta  = 1;
            }
            else
            {
                lambda = Math.Max(0.7, 0.8 - (fck.v - 50) / 400) ;
                eta = Math.Max(0.8, 1 - (fck.v - 50) / 200);
            }

            double alphacc = 0.85;
            double gammam = 1.5;                        
            // Design concrete strength; fck 30 gives 0.85 × 30 / 1.5 = 17 MPa.
            double fcd = alphacc * fck.v / gammam;
            double k1 = 0.45;

            mec = 0.0035;
            // Steel strain at the effective depth when the neutral axis sits at k1·d and the top
            // fibre is at mec: 0.0035 × 0.55 / 0.45 ≈ 0.00428.
            met = (mec - mec * k1) / (k1);
            double Es = 200 * 1000;

            int n = DBlist.Length;
            // Finds the index of minDB in DBlist by tolerance match; if none matches, ibar ends at
            // n and the design loop below does not run.
            for (ibar = 0; ibar < n; ibar++)
            {
                if (minDB.isEqual(DBlist[ibar]))
                    break;
            }

            int iTie;
            // The tie diameter is looked up in the same list; miTie keeps 0 if mindb is not found.
            for (iTie = 0; iTie < n; iTie++)
            {
                if (mindb.isEqual(DBlist[iTie]))
                {
                    miTie = iTie;
                    break;
                }
            }

            mphiMn = new MyDouble(0, Unit.kNm);
            mdb = mindb;

            mNumbarsPerLayerList = new List<int>();
            double ad = 0;
            double gammas = 1.15;

            // Each pass designs with the next entry of DBlist, so the list order decides which
            // diameters are tried and in what order.
            while (!mMomentSolutionFound && ibar < n)
            {
                // Steel stress for the first area estimate, capped by strain met; with Es 200000
                // the cap is about 856 MPa.
                double fstress = Math.Min(fymain.v, met * Es);

                mDB = DBlist[ibar];
                // Effective depth of the bottom layer; h 500, cover 25, tie 10 and bar 20 give 455
                // mm, so mc is 204.75 and the block limit a0 is 163.8.
                ad = h.v - co.v - mdb.v - mDB.v / 2.0;
                mc = k1 * ad;
                double a0 = lambda * mc;

                //eurocode 2 recommends these values based on uk NA
                var fctm = 0.3 * Math.Pow(fck.v, (2.0 / 3.0));
                var rhomin = Math.Max(0.0021, 0.26 * fctm / fymain.v);

                mAsmin = new MyDouble(rhomin * b.v * ad, Unit.mm2);
                // First estimate of steel area: Mu over the design steel stress times the lever
                // arm at the limiting block depth, never below Asmin.
                var As = Math.Max(Mu.v / (fstress / gammas * (ad - (a0) / 2.0)), mAsmin.v);

                var Abar = (Math.PI / 4) * Math.Pow(mDB.v, 2);
                var totalNumBars = (int)Math.Max(2,Math.Round(Math.Ceiling( As / Abar)));
                maxbarsperlayer = getMaxbarsperlayer(b.v, co.v, clrspacing.v, mdb.v, mDB.v);

                if (maxbarsperlayer < 1)
                {
                    _errormsg.Add("Minimum of 2 rebar required. Increase beam width\n\n");
                    mMomentSolutionFound = false;
                    return;
                }

                // Layers needed at maxbarsperlayer bars each, capped at maxlayers; all but the
                // last are full and the last takes the remainder, e.g. 7 bars at 5 per layer gives
                // [5, 2], 10 gives [5, 5], and 12 with 2 layers gives [5, 2].
                var n1 = Math.Min((int)Math.Round(Math.Ceiling((double)totalNumBars / maxbarsperlayer)), maxlayers);
                // Centre distance between layers, matching the pitch Cbeambitmap.drawReo draws.
                var bardist = Math.Max(25 + mDB.v, mDB.v * 2);
                mNumbarsPerLayerList.Clear();

                //init the numbars per layers
                for (int j = 0; j < n1 - 1; j++)
                {
                    mNumbarsPerLayerList.Add(maxbarsperlayer);
                }
                int nextlayerbars = totalNumBars % maxbarsperlayer;
                
                if (nextlayerbars<1)
                {
                    mNumbarsPerLayerList.Add(Math.Min(totalNumBars,maxbarsperlayer));
                }
                else
                {
                    mNumbarsPerLayerList.Add(Math.Min(nextlayerbars, maxbarsperlayer));
                }

                // Adds bars one at a time until the capacity check passes, first to the last layer
                // until it is full, then by opening a new one-bar layer; it stops on success or
                // once more than maxlayers layers would be needed.
                while (true)
                {
                    double sumdAst = 0;
                    double sumST = 0;

                    for (int j = 0; j < n1; j++)
                    {
                        double nAst = Abar * mNumbarsPerLayerList[j];

                        // Layer j sits j bar distances above the bottom layer, so upper layers
                        // have a smaller d and a smaller strain.
                        double d = ad - j * bardist;

                        // Strain from a linear profile through the fixed neutral axis mc with mec
                        // at the top fibre; the stress is then capped at fymain and divided by
                        // gammas.
                        double epsilon_ps = (mec / mc) * (d - mc);

                        double Fs = Math.Min(fymain.v, epsilon_ps * Es) * nAst / gammas;

                        sumdAst = sumdAst + Fs * d;
                        sumST = sumST + Fs;
                    }

                    // Block depth from equilibrium between the total steel force and the concrete
                    // block force eta·fcd·b·a.
                    double a = sumST / (eta * fcd * b.v);
                    mafinal = new MyDouble(a, Unit.mm);

                    // Moment about the top fibre: steel forces times their depths minus the
                    // concrete force at a/2, in N·mm, then converted to kNm.
                    double physicalMn = sumdAst - eta * fcd * a * b.v * (a / 2);
                    double physicalMn_kNm = physicalMn / 1000 / 1000;
                    mphiMn = new MyDouble(physicalMn_kNm, Unit.kNm);

                    // Success needs a capacity above Mu, compared in N·mm through v, and a block
                    // shallower than a0.
                    mMomentSolutionFound = mphiMn.v > Mu.v && a < a0;

                    var incrbars = !mMomentSolutionFound && (mNumbarsPerLayerList[n1 - 1] < maxbarsperlayer);

                    if (incrbars)
                        mNumbarsPerLayerList[n1 - 1] = mNumbarsPerLayerList[n1 - 1] + 1;

                    if ((!incrbars) || mMomentSolutionFound)
                    {
                        if (!mMomentSolutionFound)
                        {
                            n1 = n1 + 1;
                            if (n1 < maxlayers + 1)
                            {
                                mNumbarsPerLayerList.Add(1);
                            }
                        }

                        if (mMomentSolutionFound || n1 >= maxlayers + 1)
                        {
                            break;
                        }
                    }
                }

                // This diameter failed within maxlayers, or succeeded and ends the loop; the layer
                // list is cleared and rebuilt for the next diameter.
                ibar++;
            }

            // Undoes the last increment so ibar indexes the diameter that succeeded, or the last
            // one tried.
            ibar--;

            if (!mMomentSolutionFound)
            {
                _errormsg.Add("Section and reinforcement size combination\n inadequate for bending moment\n\n");
            } 

            //Shear design

            double k2 = Math.Min(2, 1 + Math.Sqrt((200.0 / (ad))));
            // Lower bound on concrete shear stress, with k2 = min(2, 1 + √(200/d)); d 455 gives k2
            // ≈ 1.66.
            double vmin = 0.035 * Math.Pow(k2, (3.0 / 2.0)) * Math.Sqrt(fck.v);

            double k3 = (0.18 / gammam); 
            if (n_leg_sheartie > 0)
            {
                double Asw = n_leg_sheartie * Math.PI / 4 * Math.Pow(mdb.v, 2);
                // Tension steel ratio of all main bars over b·d, capped at 0.02; ad and mDB come
                // from the last diameter tried.
                double rhol = Math.Min((Math.PI / 4 * Math.Pow(mDB.v, 2) * mNumbarsPerLayerList.Sum() / (b.v * ad)), 0.02);

                // Vrdc
                mVrdc = new MyDouble(Math.Max(vmin, (k3 * k2 * Math.Pow((100 * rhol * fck.v), (1.0 / 3.0)))) * (b.v * ad), Unit.N);

                double k4 = 0.6 * (1 - fck.v / 250);//0.6 for concrete with normal weight and 0,5 for lightweight     
                double Z = 0.9 * ad;
                double MaxSpacing = 0.75 * ad;
                // Minimum shear reinforcement ratio; s1 is the largest spacing that keeps
                // Asw/(s·b) at or above it, capped at 0.75d.
                double lower_bound = 0.08 * Math.Sqrt(fck.v) / fytie.v;
                double s1 = Math.Min(MaxSpacing, Asw / (lower_bound * b.v));

                // Design shear stress over the lever arm z = 0.9d.
                mvEd = new MyDouble(Vu.v / (b.v * Z), Unit.MPa);
                // Flattest strut tried, cot θ = 2.5, so the crushing limit is k4·fcd / 2.9.
                double theta = Math.Atan(0.4);

                mvRdmax = new MyDouble(k4 * fcd / ((1 / Math.Tan(theta)) + (Math.Tan(theta))), Unit.MPa);

                mShearDesignOK = true;

                // If the flat strut crushes, 45° is checked, where cot + tan = 2 gives the highest
                // limit; if that holds, θ is set from the stress ratio, otherwise the section
                // fails.
                if (mvEd.v > mvRdmax.v)
                {
                    double theta45 = Math.Atan(1.0);
                    mvRdmax = new MyDouble(k4 * fcd / ((1 / Math.Tan(theta45)) + (Math.Tan(theta45))), Unit.MPa);
                    if (mvEd.v > mvRdmax.v)
                    {
                        mShearDesignOK = false;
                        _errormsg.Add("Section inadequate for shear (web crushing), increase size\n\n");
                    }
                    else
                    {
                        theta = 0.5 * Math.Asin(mvEd.v / (0.2 * fck.v * (1 - fck.v / 250)));  //where fck is in MPa
                    }
                }

                // Spacing at which Asw·fyd·cot θ / s equals vEd·b; the final spacing is the
                // smaller of s1 and s2, and Vrds is the capacity at that spacing.
                double s2 = Asw * (fytie.v / gammas) / Math.Tan(theta) / (mvEd.v * b.v);

                mTieSpacing = new MyDouble(Math.Min(s2, s1), Unit.mm);
                mVrds = new MyDouble((Asw / mTieSpacing.v) * Z * (fytie.v / gammas) / Math.Tan(theta), Unit.N);
            }
            else
            {
                // Without tie legs no shear values are computed, so mShearDesignOK stays false and
                // the report omits the shear block.
                _errormsg.Add("number of tie legs crossing\nthe shear plane cannot be zero\n\n");
            }
        }

        /// <summary>
        /// tmp is the centre distance between the two corner bars and minspacing the least centre
        /// pitch; the count is the pitches that fit plus one, e.g. b 300, c 25, db 10, DB 20 and
        /// clear spacing 25 give tmp 210, pitch 45 and floor(4.67) + 1 = 5.
        /// </summary>
        private int getMaxbarsperlayer(double b, double c, double clrspacing, double db, double DB)
        {
            double tmp = b - 2.0 * (c + db + DB / 2.0);
            double minspacing = Math.Max(clrspacing + DB, 2 * DB);
            return (int)(Math.Round(Math.Floor(tmp / minspacing) + 1));
        }

        public override int[] NumBarsPerLayer
        {
            // A new array of the layer counts each call, bottom layer first.
            get { return mNumbarsPerLayerList.ToArray(); }
        }

        public override MyDouble MainBar
        {
            get { return mDB; }
        }
        
        public override string GetErrorMsg
        {
            get
            {
                // Returns null when there are no errors; appending null to a string in
                // GetDesignReport adds nothing.
                if (_errormsg.Count < 1)
                    return null;

                var errMsg = "\nERROR MESSAGE\n";

                foreach (var str in _errormsg)
                    errMsg += str;

                return errMsg;
            }
        }

        public override string GetDesignReport(Unit usecdim, Unit uforce, Unit umoment, string DIA, MyDouble[] barlist)
        {
            const string phi = "φ";
            var report = "";

            // Asmin is read with ?. because it stays null when the constructor returns before the
            // design loop; its area is shown in in² when section dimensions are in inches.
            report = "SINGLY REINFORCED BEAM DESIGN\n" +
                                 "Design code: EUROCODE 2/BS EN 1992-1-1:2004" + "\n\n" +
                                 "DESIGN PARAMETERS" + "\n" +
                                 "Beam width = " + mB.toUnit(usecdim) + "\n" +
                                 "Beam depth = " + mH.toUnit(usecdim) + "\n" +
                                 "Maximum Concrete strain = " + mec + "\n" +
                                 "Maximum tensile strain = " + Util.r2str(met, 6) + "\n" +
                                 "Minimum clear cover to tie bar = " + mClearCover.toUnit(usecdim) + "\n" +
                                 "Minimum clear spacing of main bar = " + mClearSpacing.toUnit(usecdim) + "\n" +
                                 "Minimum area of main bar = " + mAsmin?.toUnit(usecdim == Unit.@in ? Unit.in2 : Unit.mm2) + "\n" +
                                 "Concrete cylinder strength = " + mFc + "\n" +
                                 "Main bar yield stress = " + mFymain + "\n" +
                                 "Shear tie yield stress = " + mFytie + "\n";

            var momentsolnmsg = "\nMOMENT DESIGN" + "\n";

            // Layers are numbered from 0, the bottom layer nearest the tension face.
            if (mMomentSolutionFound)
            {
                momentsolnmsg +=
                    "Main bar diameter = " + mDB.toUnit(usecdim) + "\n" +
                    "number of bars in each layer:\n";

                for (int i = 0; i < mNumbarsPerLayerList.Count; i++)
                {
                    momentsolnmsg += "  layer " + i + " = " + mNumbarsPerLayerList[i] + "\n";
                }

                momentsolnmsg += "Depth of compression block = " + mafinal.toUnit(usecdim) + "\n" +
                    "Moment capacity, " + phi + "Mn = " + mphiMn.toUnit(umoment) + "\n" +
                    "Ultimate design moment, Mu = " + mMu.toUnit(umoment) + "\n\n";
            }

            var shearsolnmsg = "\nSHEAR DESIGN" + "\n";
            if (mShearDesignOK)
            {
                // miTie was found in the constructor's DBlist, so barlist is read at that same
                // index.
                var tiesize = barlist[miTie].toUnit(usecdim).ToString();
                var tieSpacing = mTieSpacing.toUnit(usecdim).ToString();

                shearsolnmsg += "Shear tie size = " + tiesize + "\n" +
                "Number of shear tie legs\ncrossing the shear plane = " + mNumTieLegs + "\n" +
                "Maximum shear tie spacing = " + tieSpacing + "\n" +
                "Design Shear, Vu = " + mVu.toUnit(uforce) + "\n" +
                "Concrete capacity, " + phi + "VRdc = " + mVrdc.toUnit(uforce) + "\n" +
                "Shear reinforcement, " + phi + "Vs = " + mVrds.toUnit(uforce) + "\n\n";
            }

            return report + momentsolnmsg + shearsolnmsg + GetErrorMsg;
        }
    }

    /// <summary>
    /// The value and unit are set in the constructors and changed only by NegOf.
    /// </summary>
    public class MyDouble
    {
        private double _value;
        private Unit _unit;
        private int _roundoffdigits;

        /// <summary>
        /// Tolerance for isEqual, applied to base-unit values, e.g. 1e-6 mm for lengths.
        /// </summary>
        private static double _tolerance = 1e-6;

        public static double Tolerance
        {
            get { return _tolerance; }
        }

        public MyDouble()
        {
            _value = 0.0;
            _unit = Unit.mm;
        }

        public MyDouble(double value, Unit unit)
        {
            _value = value;
            _unit = unit;
        }

        public MyDouble(MyDouble myDouble)
        {
            _value = myDouble._value;
            _unit = myDouble._unit;
        }

        public Unit mUnit
        {
            get { return _unit; }
        }

        public double mValue
        {
            get { return _value; }
        }

        /// <summary>
        /// Value in the base unit of its quantity: mm, N, MPa, N·mm for moments, N/mm for line
        /// loads, and mm², mm³, mm⁴; e.g. 2 kNm returns 2,000,000. Units without a case, such as
        /// psi, return 1e+99.
        /// </summary>
        public double v
        {
            get
            {
                switch (_unit)
                {
                    case Unit.mm:
                        return _value;
                    case Unit.@in:
                        return _value * 25.4;
                    case Unit.m:
                        return _value * 1000;
                    case Unit.ft:
                        return _value * 304.8;

                    case Unit.N:
                        return _value;
                    case Unit.kN:
                        return _value * 1000;
                    case Unit.lbf:
                        return _value * 4.4482216152605;
                    case Unit.kip:
                        return _value * 4448.2216152605;

                    case Unit.MPa:
                        return _value;
                    case Unit.ksi:
                        return _value * 6.894757293168361;
                    case Unit.Nm:
                        return _value * 1000;
                    case Unit.kNm:
                        return _value * 1000 * 1000;
                    case Unit.kipft:
                        return _value * 1355817.9483314003;
                    case Unit.mm2:
                        return _value;
                    case Unit.in2:
                        return _value * 25.4 * 25.4;
                    case Unit.kPa_per_mm:
                        return _value*0.001;
                    case Unit.ksf_per_in:
                        return _value * 0.00188504956615495;
                    case Unit.kN_per_m:
                        return _value * 1;
                    case Unit.kip_per_ft:
                        return _value * 14.593902937206364;
                    case Unit.N_per_m:
                        return _value * 0.001;
                    case Unit.lbf_per_ft:
                        return _value * 0.014593902937206364;
                    case Unit.mm4:
                        return _value;
                    case Unit.in4:
                        return _value * 416231.42559999996;
                    case Unit.mm3:
                        return _value;
                    case Unit.in3:
                        return _value * 16387.064;
                }
                return 1e+99;
            }
        }

        /// <summary>
        /// Builds a new MyDouble in the requested unit from the base value v, e.g. 455 mm to Unit.m
        /// gives 0.455; units without a case, such as mm2 or Nm, fall through to a copy in the
        /// current unit.
        /// </summary>
        public MyDouble toUnit(Unit unit)
        {
            switch (unit)
            {
                case Unit.N:
                    return new MyDouble(v, Unit.N);
                case Unit.kN:
                    return new MyDouble(v/1000, Unit.kN);
                case Unit.lbf:
                    return new MyDouble(v * 0.2248089430997105, Unit.lbf);
                case Unit.kip:
                    return new MyDouble(v * 0.00022480894309971, Unit.kip);
                case Unit.mm:
                    return new MyDouble(v, Unit.mm);
                case Unit.m:
                    return new MyDouble(v / 1000, Unit.m);
                case Unit.@in:
                    return new MyDouble(v / 25.4, Unit.@in);
                case Unit.ft:
                    return new MyDouble(v / 304.8, Unit.ft);
                case Unit.MPa:
                    return new MyDouble(v, Unit.MPa);
                case Unit.ksi:
                    return new MyDouble(v * 0.14503773773020923, Unit.ksi);
                case Unit.psi:
                    return new MyDouble(v * 145.03773773020922, Unit.psi);
                case Unit.kNm:
                    return new MyDouble(v * 1e-6, Unit.kNm);
                case Unit.kipft:
                    return new MyDouble(v * 7.3756214928E-7, Unit.kipft);
                case Unit.in2:
                    return new MyDouble(v / 25.4 / 25.4, Unit.in2);
                case Unit.kPa_per_mm:
                    return new MyDouble(v * 1000, Unit.kPa_per_mm);
                case Unit.ksf_per_in:
                    return new MyDouble(v * 530.4900295220133, Unit.ksf_per_in);
                case Unit.kN_per_m:
                    return new MyDouble(v, Unit.kN_per_m);
                case Unit.lbf_per_ft:
                    return new MyDouble(v * 68.52176585679177, Unit.lbf_per_ft);
                case Unit.kip_per_ft:
                    return new MyDouble(v * 0.06852176585679176, Unit.kip_per_ft);
                case Unit.mm4:
                    return new MyDouble(v, Unit.mm4);
                case Unit.in4:
                    return new MyDouble(v * 2.4025096100288302e-6, Unit.in4);
                case Unit.mm3:
                    return new MyDouble(v, Unit.mm3);
                case Unit.in3:
                    return new MyDouble(v * 6.10237440947323e-5, Unit.in3);
            }

            return new MyDouble(this._value, this._unit);
        }

        public double dblUnit(Unit unit)
        {
            return dblValueInUnit(unit);
        }

        /// <summary>
        /// Plain number in the requested unit, computed from v; units without a case give 1e+99.
        /// </summary>
        private double dblValueInUnit(Unit unit)
        {
            switch (unit)
            {
                case Unit.mm:
                    return v;
                case Unit.m:
                    return v / 1000.0;
                case Unit.@in:
                    return v / 25.4;
                case Unit.ft:
                    return v / 304.79999999999995;

                case Unit.N:
                    return v;
                case Unit.kN:
                    return v / 1000.0;
                case Unit.lbf:
                    return v / 4.448;
                case Unit.kip:
                    return v / 4448.0;
                 
                case Unit.Nm:
                    return v / 1000.0;
                case Unit.kNm:
                    return v / (1000.0 * 1000.0);
                case Unit.kipft:
                    return v / ( 1.3557504E+06);

                case Unit.MPa:
                    return v;
                case Unit.ksi:
                    return v * Math.Pow(25.4,2) /4448.0;
                case Unit.psi:
                    return v * Math.Pow(25.4, 2) / 4.448;
                case Unit.mm2:
                    return v;
                case Unit.in2:
                    return v / Math.Pow(25.4,2);
                case Unit.kPa_per_mm:
                    return v * 1000.0;
                case Unit.ksf_per_in:
                    return v * 530.4900295220133 ;
                case Unit.N_per_m:
                    return v * 1000;
                case Unit.lbf_per_ft:
                    return v * 68.52176585679177;
                case Unit.mm4:
                    return v;
                case Unit.in4:
                    return v * 2.4025096100288302e-6;
            }
            return 1e+99;
        }

        public bool isEqual(MyDouble myDouble)
        {
            // Compares base values, so 25.4 mm and 1 in count as equal.
            if (Math.Abs(myDouble.v - this.v) < _tolerance)
                return true;

            return false;
        }

        public override string ToString()
        {
            // Formats _value in its own unit with Util.r2str at 3 and appends the unit's
            // description text.
            return Util.r2str(_value, 3) + GetEnumDescription(_unit);
        }

        public string RoundTo(int dec)
        {
            var x = Util.r2str(_value, dec) + GetEnumDescription(_unit);
            return x;
        }

        public static MyDouble dMax(MyDouble num1, MyDouble num2)
        {
                // Compares base values and returns one of the arguments itself, not a copy; on a
                // tie num2 is returned.
                if (num1.v > num2.v)
                    return num1;
                else return num2;
        }

        public static MyDouble dMin(MyDouble num1, MyDouble num2)
        {
                // On a tie num1 is returned.
                if (num1.v > num2.v)
                    return num2;
                else
                    return num1;
        }

        public static MyDouble dAbs(MyDouble num1)
        {
            return new MyDouble(Math.Abs(num1.v), num1._unit);
        }

        public static MyDouble NegOf(MyDouble num1)
        {
            // Negates num1 in place and returns the same instance, so every holder of that
            // reference sees the change.
            num1._value = -num1._value;
            return num1;
        }

        public static string GetEnumDescription(Enum value)
        {
            // Reads the DescriptionAttribute on the enum member; a member without one falls back
            // to its name.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])
                    value.GetType().GetField(value.ToString())
                    .GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }
    }
}
