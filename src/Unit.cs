/*
 * Names the two unit systems and the SI and imperial units for lengths, forces, stresses, moments,
 * loads and section quantities.
 */
using System.ComponentModel;

namespace BeamDesign
{
    public enum UnitType { SI, Imperial }
    public enum Unit
    {

         mm
        , N
       , @in
        , m
        , ft
        , [Description("mm^2")] mm2
        , [Description("in^2")] in2
        , kN
        , lbf
        , kip
        , MPa
        , ksi
        , psi
        , kipft
        , kNm
        , Nm
        , [Description("kPa/mm")] kPa_per_mm
        , [Description("ksf/in")] ksf_per_in
        , [Description("kN/m")] kN_per_m
        , [Description("kip/ft")] kip_per_ft
        , [Description("lbf/ft")] lbf_per_ft
        , [Description("N/m")] N_per_m
        , [Description("mm^4")] mm4
        , [Description("in^4")] in4
        , [Description("mm^3")] mm3
        , [Description("in^3")] in3

    }
}
