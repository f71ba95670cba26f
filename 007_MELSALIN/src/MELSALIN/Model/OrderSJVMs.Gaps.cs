using System;

namespace MELSALIN.Model
{
    // The derivative and FX forms of the stop and two-price condition panels, beside their
    // genuine-stock and FX siblings (GenGyakusasiVM, GenWSasiVM, FXGyakusasiVM): the order
    // builder (OPanelOrderBuilder) and OrderPanelUtil2 tell the markets apart by these types and
    // hand them on as their GyakusasiVM / OCOVM bases.
    [Serializable]
    public class DerivGyakusasiVM : GyakusasiVM
    {
    }

    [Serializable]
    public class DerivWSasiVM : OCOVM
    {
    }

    [Serializable]
    public class FXWSasiVM : OCOVM
    {
    }
}
