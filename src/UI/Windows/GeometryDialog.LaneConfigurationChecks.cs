using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        private sealed partial class vx
        {
            /// <summary>
            /// Each lane check reads only Configuration and compares it with fixed codes. It does
            /// not test the lane for null, so a null lane throws a NullReferenceException rather
            /// than returning false. The same holds for every lane check below.
            /// </summary>
            internal bool htw(Lane l)
            {
                return l.Configuration == 1;
            }

            /// <summary>
            /// Same test as htw: true only for code 1. The one-code checks are disjoint, so any
            /// lane passes at most one of the 1, 3 and 4 checks.
            /// </summary>
            internal bool htx(Lane l)
            {
                return l.Configuration == 1;
            }

            /// <summary>
            /// True for code 2 or 3. This range overlaps the code 3 checks, so a lane with code 3
            /// passes both this check and huq.
            /// </summary>
            internal bool hty(Lane l)
            {
                // A code of 2 returns before the second test, so the result is true for exactly 2
                // or 3. Codes 1 and 4, and any other value, give false.
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool htz(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// True only for code 4. Codes 2 and 3 fall to the two-code checks instead, so a lane
            /// with code 4 never passes both kinds.
            /// </summary>
            internal bool hua(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hub(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool huc(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hud(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hue(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool huf(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Passes the flag through unchanged. The early return of false and the final true
            /// together give IsInputDataCompatible and nothing more. The site is not tested for
            /// null.
            /// </summary>
            internal bool hug(Site s)
            {
                if (!s.IsInputDataCompatible)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// The branch is inverted compared with the other two-code checks, but the result is
            /// the same: true for 2 or 3, false otherwise. Configuration is read once for a 2 and
            /// twice for anything else.
            /// </summary>
            internal bool huh(Lane l)
            {
                if (l.Configuration != 2)
                {
                    return l.Configuration == 3;
                }

                return true;
            }

            internal bool hui(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            /// <summary>
            /// Same result as hug, huu, hux, hve, hvp and hvs. Every site check here returns
            /// IsInputDataCompatible as it is, so they can be swapped for one another.
            /// </summary>
            internal bool huj(Site s)
            {
                return s.IsInputDataCompatible;
            }

            internal bool huk(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hul(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hum(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hun(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool huo(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hup(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Accepts only code 3, not 2. This differs from the two-code checks such as hui, which
            /// also accept 2.
            /// </summary>
            internal bool huq(Lane l)
            {
                return l.Configuration == 3;
            }

            internal bool hur(Lane l)
            {
                return l.Configuration == 3;
            }

            internal bool hus(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hut(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// The true and false branches mirror the flag, so this matches huj.
            /// </summary>
            internal bool huu(Site s)
            {
                if (s.IsInputDataCompatible)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Accepts only code 3, not 2, like huq and hur.
            /// </summary>
            internal bool huv(Lane l)
            {
                return l.Configuration == 3;
            }

            internal bool huw(Lane l)
            {
                return l.Configuration == 3;
            }

            internal bool hux(Site s)
            {
                if (!s.IsInputDataCompatible)
                {
                    return false;
                }

                return true;
            }

            internal bool huy(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool huz(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// True only for code 1. Like htw, it accepts no lane that a code 3 or code 4 check
            /// accepts.
            /// </summary>
            internal bool hva(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool hvb(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool hvc(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool hvd(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool hve(Site s)
            {
                if (s.IsInputDataCompatible)
                {
                    return true;
                }

                return false;
            }

            internal bool hvf(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool hvg(Lane l)
            {
                return l.Configuration == 1;
            }

            internal bool hvh(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvi(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvj(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hvk(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hvl(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvm(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvn(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hvo(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hvp(Site s)
            {
                return s.IsInputDataCompatible;
            }

            internal bool hvq(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvr(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvs(Site s)
            {
                return s.IsInputDataCompatible;
            }

            internal bool hvt(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hvu(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hvv(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvw(Lane l)
            {
                if (l.Configuration == 2)
                {
                    return true;
                }

                return l.Configuration == 3;
            }

            internal bool hvx(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hvy(Lane l)
            {
                return l.Configuration == 4;
            }

            /// <summary>
            /// Accepts only code 3, not 2, like huq and huv.
            /// </summary>
            internal bool hvz(Lane l)
            {
                return l.Configuration == 3;
            }

            internal bool hwa(Lane l)
            {
                return l.Configuration == 3;
            }

            /// <summary>
            /// True only for code 4. It gives the same result as hua and the other code 4 checks.
            /// </summary>
            internal bool hwb(Lane l)
            {
                return l.Configuration == 4;
            }

            internal bool hwc(Lane l)
            {
                return l.Configuration == 4;
            }
        }
    }
}
