/*
 * Models one rainwater conductor attached to an output and derives two sizing values from fixed
 * tables. The horizontal throughput depends only on the diameter and slope enums set on the
 * conductor, through an eight-by-four lookup. The vertical diameter is picked by edge model and
 * then found by a first-match scan that reads three inputs: the output's Throughput live, the H of
 * the gutter captured when the conductor was built, and VerticalLength. Nothing is cached, so each
 * read recomputes from the current settings. Set the edge model and vertical length before reading
 * VerticalDiameter, and use Clone to move settings onto another output.
 */
namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    /// <summary>
    /// A rainwater conductor that belongs to one output, with a horizontal run chosen by diameter
    /// and slope and a vertical drop chosen by edge model.
    /// </summary>
    public class OFCConductor
    {
        /// <summary>
        /// Holds the enum's default value until set; HorizontalThroughput only returns a nonzero
        /// figure when this matches one of the eight listed diameters.
        /// </summary>
        private OFCConductorHorizontalDiameter _eHorizontalDiameter;
        /// <summary>
        /// Read together with the diameter; only the four slopes V_05, V_10, V_20 and V_40 appear
        /// in the throughput table.
        /// </summary>
        private OFCConductorHorizontalSlope _eHorizontalSlope;
        /// <summary>
        /// Chooses between the ALIVE and FUNNEL scans in VerticalDiameter; any other value,
        /// including the unset default if it is neither of those two, yields 0.0.
        /// </summary>
        private OFCConductorVerticalEdgeModel _eVerticalEdgeModel;
        /// <summary>
        /// Taken from the output when the conductor is built, so swapping the output's gutter later
        /// is not seen here.
        /// </summary>
        private readonly OFCGutter _oGutter;
        /// <summary>
        /// Kept by reference and readonly, so the conductor stays bound to this output; its
        /// Throughput is read on every VerticalDiameter call, unlike the gutter, which was copied
        /// out once.
        /// </summary>
        private readonly OFCRainwaterOutput _oRainwaterOutput;
        /// <summary>
        /// Starts at 0.0, which is below the smallest length minimum of 0.30 in both vertical
        /// tables, so VerticalDiameter stays 0.0 until a length is set.
        /// </summary>
        private double _dVerticalLenght;

        /// <summary>
        /// Copies the settings onto a new conductor attached to the given output; the gutter comes
        /// from that output, not from the input.
        /// </summary>
        public static OFCConductor Clone(OFCConductor objInput, OFCRainwaterOutput objOutFather)
        {
            // Checked before objOutFather is touched, so a null input returns null even when the
            // output is null too.
            if (objInput == null)
            {
                return null;
            }

            // The constructor runs before the initializer, so the new conductor takes its gutter
            // from objOutFather and throws if that output is null. Only the four settable values
            // are copied; HorizontalThroughput and VerticalDiameter are computed on read and need
            // no copying. The copied values are enums and a double, so later changes to objInput
            // do not reach the clone.
            return new OFCConductor(objOutFather)
            {
                HorizontalDiameter = objInput.HorizontalDiameter,
                HorizontalSlope = objInput.HorizontalSlope,
                VerticalEdgeModel = objInput.VerticalEdgeModel,
                VerticalLength = objInput.VerticalLength
            };
        }

        /// <summary>
        /// The only constructor, so every conductor has an output. A null Gutter on the output is
        /// stored without a check; the vertical scans read its H only after a row's throughput test
        /// passes.
        /// </summary>
        public OFCConductor(OFCRainwaterOutput oRainwaterOutput)
        {
            // Throws NullReferenceException if the output is null.
            _oGutter = oRainwaterOutput.Gutter;
            // Assigned after the gutter read, so a null output throws before either readonly field
            // is set.
            _oRainwaterOutput = oRainwaterOutput;
        }

        /// <summary>
        /// The setter accepts any enum value, including ones outside the throughput table, which
        /// then give 0.0.
        /// </summary>
        public OFCConductorHorizontalDiameter HorizontalDiameter
        {
            get { return _eHorizontalDiameter; }
            set { _eHorizontalDiameter = value; }
        }

        /// <summary>
        /// Paired with HorizontalDiameter in the table; changing it alone changes the throughput on
        /// the next read.
        /// </summary>
        public OFCConductorHorizontalSlope HorizontalSlope
        {
            get { return _eHorizontalSlope; }
            set { _eHorizontalSlope = value; }
        }

        /// <summary>
        /// A flow capacity looked up from a fixed table by diameter and slope. For example, V_100
        /// at slope V_20 gives 405.0.
        /// </summary>
        public double HorizontalThroughput
        {
            // Two nested if-else chains act as a two-key lookup: the outer one picks the diameter
            // row, the inner one the slope column. For example, V_50 with V_40 gives 90.0, and
            // V_300 with V_05 gives 3820.0. V_300 with V_40 gives the largest value, 10800.0.
            get
            {
                // Any diameter or slope not listed in the table gives 0.0.
                double dThroughut = 0.0;

                // Within each diameter the capacity rises with slope, and within each slope it
                // rises with diameter.
                if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_50)
                {
                    // The same four-way slope chain repeats under each diameter; a listed diameter
                    // with any other slope still falls through to 0.0.
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 32.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 45.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 64.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 90.0;
                    }
                }
                else if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_75)
                {
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 95.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 133.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 188.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 267.0;
                    }
                }
                else if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_100)
                {
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 204.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 287.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 405.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 575.0;
                    }
                }
                else if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_125)
                {
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 370.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 521.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 735.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 1040.0;
                    }
                }
                else if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_150)
                {
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 602.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 847.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 1190.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 1690.0;
                    }
                }
                else if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_200)
                {
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 1300.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 1820.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 2570.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 3650.0;
                    }
                }
                else if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_250)
                {
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 2350.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 3310.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 4660.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 6620.0;
                    }
                }
                else if (HorizontalDiameter == OFCConductorHorizontalDiameter.V_300)
                {
                    if (HorizontalSlope == OFCConductorHorizontalSlope.V_05)
                    {
                        dThroughut = 3820.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_10)
                    {
                        dThroughut = 5380.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_20)
                    {
                        dThroughut = 7590.0;
                    }
                    else if (HorizontalSlope == OFCConductorHorizontalSlope.V_40)
                    {
                        dThroughut = 10800.0;
                    }
                }


                // Nothing is stored, so each read repeats the lookup against the current diameter
                // and slope.
                return dThroughut;
            }
        }

        /// <summary>
        /// Only switches which table VerticalDiameter scans; it has no effect on the horizontal
        /// figures.
        /// </summary>
        public OFCConductorVerticalEdgeModel VerticalEdgeModel
        {
            get { return _eVerticalEdgeModel; }
            set { _eVerticalEdgeModel = value; }
        }

        /// <summary>
        /// No range check; a zero or negative length fails every row of both vertical tables, since
        /// each row needs at least 0.30.
        /// </summary>
        public double VerticalLength
        {
            get { return _dVerticalLenght; }
            set { _dVerticalLenght = value; }
        }

        /// <summary>
        /// Returns 0.0 when the edge model is neither ALIVE nor FUNNEL.
        /// </summary>
        public double VerticalDiameter
        {
            // Recomputed on each read by running a full scan, so it follows changes to the
            // output's Throughput, to VerticalLength and to the edge model without any refresh
            // call. If the gutter captured at construction was null, a NullReferenceException is
            // thrown as soon as a row's throughput test passes.
            get
            {
                double dVerticalDiameter = 0.0;

                if (VerticalEdgeModel == OFCConductorVerticalEdgeModel.ALIVE)
                {
                    // The two tables differ for the same inputs. With throughput 700, H 62 and
                    // length 1.5, the ALIVE scan gives 88. Its 75 rows below 716.55 have too small
                    // a limit, and the 716.55 row and every later 75 row need H of at least 62.14,
                    // so the 738.08 row for 88 matches. The FUNNEL scan gives 75 from its 800.00
                    // row, which needs H of at least 60 and length of at least 1.50.
                    dVerticalDiameter = GetAliveTable();
                }
                else if (VerticalEdgeModel == OFCConductorVerticalEdgeModel.FUNNEL)
                {
                    dVerticalDiameter = GetFunnelTable();
                }

                return dVerticalDiameter;
            }
        }

        /// <summary>
        /// Steps through rows in the order given and returns the diameter of the first row whose
        /// throughput limit, minimum gutter H and minimum vertical length are all met. The order of
        /// the rows sets the result.
        /// </summary>
        private double GetFunnelTable()
        {
            // Left at 0.0 when no row matches, a value no row assigns, so 0.0 marks inputs that
            // fit no row.
            double dDiameter = 0.0;

            // A later row for a larger diameter can only match when every earlier row fails. For
            // example, throughput 600, H 50 and length 0.3 fail every 75 row, because the 506.67
            // row needs throughput of at most 506.67 and the 600.00 row needs H of at least 51.73,
            // so the result is 88 from the 633.14 row.
            if (_oRainwaterOutput.Throughput <= 506.67 && _oGutter.H >= 50.0 && VerticalLength >= 0.3)
            {
                // All comparisons are inclusive: throughput 506.67 with H exactly 50.0 and length
                // exactly 0.3 still matches here and gives 75. The && chain reads H and length
                // only after the throughput limit passes.
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 563.42 && _oGutter.H >= 50.0 && VerticalLength >= 0.48)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 600.00 && _oGutter.H >= 51.73 && VerticalLength >= 0.60)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 687.75 && _oGutter.H >= 55.53 && VerticalLength >= 1.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 800.00 && _oGutter.H >= 60.00 && VerticalLength >= 1.50)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 840.87 && _oGutter.H >= 61.71 && VerticalLength >= 2.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 945.84 && _oGutter.H >= 65.95 && VerticalLength >= 3.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1042.44 && _oGutter.H >= 70.00 && VerticalLength >= 4.72)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1125.33 && _oGutter.H >= 72.64 && VerticalLength >= 6.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1352.30 && _oGutter.H >= 80.00 && VerticalLength >= 21.33)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1415.25 && _oGutter.H >= 81.84 && VerticalLength >= 25.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1578.90 && _oGutter.H >= 86.74 && VerticalLength >= 25.00)
            {
                // Throughput 1500, H 90 and length 30 reach this last 75 row. Every earlier 75 row
                // has a throughput limit below 1500, and this row's H minimum of 86.74 and length
                // minimum of 25.00 are both met, so a long drop keeps the diameter at 75.
                dDiameter = 75.0;
            }


            else if (_oRainwaterOutput.Throughput <= 633.14 && _oGutter.H >= 50.00 && VerticalLength >= 0.30)
            {
                // The 88 rows start again from a low throughput limit, so the scan does not rise
                // steadily with throughput; an input lands here only once all twelve 75 rows have
                // failed.
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 741.52 && _oGutter.H >= 54.39 && VerticalLength >= 0.30)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 857.64 && _oGutter.H >= 58.96 && VerticalLength >= 0.60)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 883.13 && _oGutter.H >= 60.00 && VerticalLength >= 0.67)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1000.00 && _oGutter.H >= 64.21 && VerticalLength >= 1.00)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1115.86 && _oGutter.H >= 68.43 && VerticalLength >= 1.50)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1157.05 && _oGutter.H >= 70.00 && VerticalLength >= 1.75)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1213.71 && _oGutter.H >= 71.65 && VerticalLength >= 2.00)
            {
                dDiameter = 88.0;
            }

            else if (_oRainwaterOutput.Throughput <= 1352.69 && _oGutter.H >= 75.84 && VerticalLength >= 3.00)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1490.17 && _oGutter.H >= 80.00 && VerticalLength >= 4.66)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1600.00 && _oGutter.H >= 82.94 && VerticalLength >= 6.00)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1861.76 && _oGutter.H >= 90.00 && VerticalLength >= 17.10)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2077.38 && _oGutter.H >= 95.47 && VerticalLength >= 25.00)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2256.97 && _oGutter.H >= 100.00 && VerticalLength >= 25.00)
            {
                dDiameter = 88.0;
            }


            else if (_oRainwaterOutput.Throughput <= 699.78 && _oGutter.H >= 50.00 && VerticalLength >= 0.30)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 967.84 && _oGutter.H >= 60.00 && VerticalLength >= 0.30)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1017.07 && _oGutter.H >= 61.63 && VerticalLength >= 0.30)
            {
                // Throughput 1000, H 65 and length 0.3 end here with 100. The 75 rows with a large
                // enough limit need H of at least 70, and the 88 row at 1000.00 needs length of at
                // least 1.00. The 100 rows at 699.78 and 967.84 have too small a limit, and this
                // row needs only H 61.63 and length 0.3.
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1167.23 && _oGutter.H >= 66.68 && VerticalLength >= 0.60)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1263.55 && _oGutter.H >= 70.00 && VerticalLength >= 0.85)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1322.18 && _oGutter.H >= 71.61 && VerticalLength >= 1.00)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1468.90 && _oGutter.H >= 75.64 && VerticalLength >= 1.50)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1580.02 && _oGutter.H >= 78.89 && VerticalLength >= 2.00)
            {
                dDiameter = 100.0; 
            }
            else if (_oRainwaterOutput.Throughput <= 1619.99 && _oGutter.H >= 80.00 && VerticalLength >= 2.20)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1800.00 && _oGutter.H >= 84.41 && VerticalLength >= 3.00)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2015.01 && _oGutter.H >= 90.00 && VerticalLength >= 4.81)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2166.77 && _oGutter.H >= 93.56 && VerticalLength >= 6.00)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2433.33 && _oGutter.H >= 100.00 && VerticalLength >= 14.13)
            {
                dDiameter = 100.0;
            }


            else if (_oRainwaterOutput.Throughput <= 973.73 && _oGutter.H >= 50.00 && VerticalLength >= 0.30)
            {
                // Throughput 900, H 50 and length 0.3 give 150 here, because every
                // smaller-diameter row whose limit reaches 900 needs H of at least 60.
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1313.54 && _oGutter.H >= 60.00 && VerticalLength >= 0.30)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1694.33 && _oGutter.H >= 70.00 && VerticalLength >= 0.30)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2164.64 && _oGutter.H >= 80.00 && VerticalLength >= 0.30)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2638.65 && _oGutter.H >= 90.00 && VerticalLength >= 0.30)
            {
                // The five 150 rows need only length 0.30 and step H from 50 to 90. Throughput
                // 2500, H 95 and length 0.3 exceed every earlier row's limit and match here,
                // giving 150. Any throughput above 2638.65 matches no row at all and returns 0.0.
                dDiameter = 150.0;
            }

            // Returns 0.0 when no row matches, for example when H is below 50 or the length is
            // below 0.30.
            return dDiameter;
        }

        /// <summary>
        /// Uses the same first-match scan as the funnel table, with its own limits.
        /// </summary>
        private double GetAliveTable()
        {
            // Starts at 0.0, so when no row matches the result is 0.0, like the funnel table.
            double dDiameter = 0.0;

            // The rows are ordered by diameter, 75, 88, 100 and then 150, and within each diameter
            // by rising throughput, H and length.
            if (_oRainwaterOutput.Throughput <= 451.09 && _oGutter.H >= 50.00 && VerticalLength >= 0.30)
            {
                // Bounds are inclusive as in the funnel table: throughput 450, H 50 and length 0.3
                // match this first row and give 75.
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 494.00 && _oGutter.H >= 50.00 && VerticalLength >= 0.45)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 539.97 && _oGutter.H >= 52.60 && VerticalLength >= 0.60)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 631.21 && _oGutter.H >= 57.72 && VerticalLength >= 1.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 668.92 && _oGutter.H >= 60.00 && VerticalLength >= 1.25)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 716.55 && _oGutter.H >= 62.14 && VerticalLength >= 1.50)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 785.15 && _oGutter.H >= 65.22 && VerticalLength >= 2.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 895.11 && _oGutter.H >= 70.00 && VerticalLength >= 3.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1081.70 && _oGutter.H >= 77.11 && VerticalLength >= 6.00)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1155.15 && _oGutter.H >= 80.00 && VerticalLength >= 10.96)
            {
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1400.00 && _oGutter.H >= 87.97 && VerticalLength >= 25.00)
            {
                // Throughput 1400, H 88 and length 25 match here and give 75. The earlier 75 rows
                // have limits below 1400, and this row's H minimum of 87.97 and length minimum of
                // 25.00 are both met.
                dDiameter = 75.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1456.38 && _oGutter.H >= 90.00 && VerticalLength >= 25.00)
            {
                dDiameter = 75.0;
            }


            else if (_oRainwaterOutput.Throughput <= 547.61 && _oGutter.H >= 50.00 && VerticalLength >= 0.30)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 650.94 && _oGutter.H >= 55.39 && VerticalLength >= 0.30)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 738.08 && _oGutter.H >= 60.00 && VerticalLength >= 0.53)
            {
                // Reached by the 700, 62, 1.5 example noted at VerticalDiameter: the 88 rows at
                // 547.61 and 650.94 have limits below 700, and this row needs only H 60 and length
                // 0.53.
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 763.78 && _oGutter.H >= 61.06 && VerticalLength >= 0.60)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 890.08 && _oGutter.H >= 65.97 && VerticalLength >= 1.00)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 986.53 && _oGutter.H >= 70.00 && VerticalLength >= 1.37)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1023.83 && _oGutter.H >= 71.33 && VerticalLength >= 1.50)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1119.28 && _oGutter.H >= 74.78 && VerticalLength >= 2.00)
            {
                dDiameter = 88.0;
            }

            else if (_oRainwaterOutput.Throughput <= 1265.79 && _oGutter.H >= 80.00 && VerticalLength >= 3.00)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1544.89 && _oGutter.H >= 88.62 && VerticalLength >= 6.00)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1585.94 && _oGutter.H >= 90.00 && VerticalLength >= 7.45)
            {
                dDiameter = 88.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1947.99 && _oGutter.H >= 100.00 && VerticalLength >= 22.01)
            {
                dDiameter = 88.0;
            }


            else if (_oRainwaterOutput.Throughput <= 600.00 && _oGutter.H >= 50.00 && VerticalLength >= 0.30)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 800.00 && _oGutter.H >= 60.00 && VerticalLength >= 0.30)
            {
                // The limit is inclusive, so throughput exactly 800 with H 60 and length 0.3 gives
                // 100 here. Every 75 and 88 row whose limit reaches 800 asks for H of at least
                // 65.97.
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 883.03 && _oGutter.H >= 63.11 && VerticalLength >= 0.30)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1021.82 && _oGutter.H >= 68.05 && VerticalLength >= 0.60)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1072.23 && _oGutter.H >= 70.00 && VerticalLength >= 0.73)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1200.00 && _oGutter.H >= 74.12 && VerticalLength >= 1.00)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1353.35 && _oGutter.H >= 79.32 && VerticalLength >= 1.50)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1368.81 && _oGutter.H >= 80.00 && VerticalLength >= 1.50)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1476.51 && _oGutter.H >= 83.09 && VerticalLength >= 2.00)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1672.17 && _oGutter.H >= 88.80 && VerticalLength >= 3.00)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1710.05 && _oGutter.H >= 90.00 && VerticalLength >= 3.28)
            {
                dDiameter = 100.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2092.26 && _oGutter.H >= 100.00 && VerticalLength >= 6.00)
            {
                dDiameter = 100.0;
            }


            else if (_oRainwaterOutput.Throughput <= 816.54 && _oGutter.H >= 50.00 && VerticalLength >= 0.30)
            {
                // Throughput 800, H 50 and length 0.3 give 150 here, because every
                // smaller-diameter row whose limit reaches 800 needs H of at least 60.
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1089.53 && _oGutter.H >= 60.00 && VerticalLength >= 0.30)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1429.30 && _oGutter.H >= 70.00 && VerticalLength >= 0.30)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 1800.00 && _oGutter.H >= 80.00 && VerticalLength >= 0.30)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2217.43 && _oGutter.H >= 90.00 && VerticalLength >= 0.30)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2571.05 && _oGutter.H >= 97.54 && VerticalLength >= 0.60)
            {
                dDiameter = 150.0;
            }
            else if (_oRainwaterOutput.Throughput <= 2686.60 && _oGutter.H >= 100.00 && VerticalLength >= 0.71)
            {
                // The last ALIVE row. Throughput 2600 exceeds every earlier row's limit, and H 100
                // with length 0.8 meets this row's minimums, so the result is 150. Above 2686.60
                // no row matches.
                dDiameter = 150.0;
            }

            // Passed back to VerticalDiameter as is, and it is 0.0 when no row matched.
            return dDiameter;
        }
    }
}
