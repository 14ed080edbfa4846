using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Decimal degreds (DD), Degrees & Decimal Minutes (DDM) and Degrees, Minutes & Seconds (DMS) formats
    /// </summary>
    internal static class CoordinateHelper
    {
        // Expresiones regulares
        private static readonly string ddPattern = @"^(((?<latitudeDirection>(-|\+|N|S))(?<latitude>\d+([.,]\d+)?)(°\s*|˚\s*|º\s*|\s*))|((?<latitude>\d+([.,]\d+)?)(°\s*|˚\s*|º\s*|\s*)(?<latitudeDirection>(-|\+|N|S)?)))\s*([,\s]+)\s*(((?<longitudeDirection>(-|\+|E|W))(?<longitude>\d+([.,]\d+)?)(°\s*|˚\s*|º\s*|\s*))|((?<longitude>\d+([.,]\d+)?)(°\s*|˚\s*|º\s*|\s*)(?<longitudeDirection>(-|\+|E|W)?)))$";
        private static readonly string ddmPattern = @"^(((?<latitudeDirection>(-|\+|N|S))\s*(?<latitude>\d+)(°\s*|˚\s*|º\s*|\s+)(?<latitudeMinutes>\d+([.,]\d+)?)(′|')?)|((?<latitude>\d+)(°\s*|˚\s*|º\s*|\s+)(?<latitudeMinutes>\d+([.,]\d+)?)(′\s*|'\s*|\s*)(?<latitudeDirection>(-|\+|N|S)?)))\s*([,\s]+)\s*(((?<longitudeDirection>(-|\+|E|W))\s*(?<longitude>\d+)(°\s*|˚\s*|º\s*|\s+)(?<longitudeMinutes>\d+([.,]\d+)?)(′|')?)|((?<longitude>\d+)(°\s*|˚\s*|º\s*|\s+)(?<longitudeMinutes>\d+([.,]\d+)?)(′\s*|'\s*|\s*)(?<longitudeDirection>(-|\+|E|W)?)))$";
        private static readonly string dmsPattern = @"^(((?<latitudeDirection>(-|\+|N|S))\s*(?<latitude>\d+)(°\s*|˚\s*|º\s*|\s+)(?<latitudeMinutes>\d+)(′\s*|'\s*|\s+)(?<latitudeSeconds>\d+([.,]\d+)?)(\""\s*|″\s*|\s*))|((?<latitude>\d+)(°|˚|º)?\s*(?<latitudeMinutes>\d+)(′\s*|'\s*|\s+)(?<latitudeSeconds>\d+([.,]\d+)?)(\""\s*|″\s*|\s*)(?<latitudeDirection>(-|\+|N|S)?)))\s*([,\s]+)\s*(((?<longitudeDirection>(-|\+|E|W))\s*(?<longitude>\d+)(°\s*|˚\s*|º\s*|\s+)(?<longitudeMinutes>\d+)(′\s*|'\s*|\s+)(?<longitudeSeconds>\d+([.,]\d+)?)(\""\s*|″\s*|\s*))|((?<longitude>\d+)(°|˚|º)?\s*(?<longitudeMinutes>\d+)(′\s*|'\s*|\s+)(?<longitudeSeconds>\d+([.,]\d+)?)(\""\s*|″\s*|\s*)(?<longitudeDirection>(-|\+|E|W)?)))$";

        /// <summary>
        /// Converts a string value to a <see cref="Double"/>, attempting to handle mixed decimal separators gracefully.
        /// Behavior:
        ///  - A null or empty value returns 0.
        ///  - First attempts parsing using the current culture, then using the invariant culture.
        ///  - Otherwise, if the current culture's decimal separator is '.', any ',' is replaced by '.'; if it is ',', any '.' is replaced by ','.
        ///    The resulting string is parsed using the current culture.
        ///  - As a last attempt, any ',' is replaced by '.' and the value is parsed using the invariant culture.
        /// Throws <see cref="FormatException"/> if final parsing is not possible.
        /// </summary>
        /// <param name="value">String representing a numeric coordinate.</param>
        /// <returns>Parsed double.</returns>
        /// <exception cref="FormatException">Thrown when the value cannot be interpreted as a number under permitted formats.</exception>
        static double ParseDoubleWithCultureSupport(string value)
        {
            // Regex groups for numbers always need at least one digit, so this branch is reached
            // only by direct calls with empty or null text. It yields 0 rather than an error.
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string valueToParse = value;

            // NumberStyles.Float allows no thousands grouping, so a ',' is never read as a group
            // separator. With a '.' culture, "41,5" fails here and is handled by the replacement
            // below.
            if (double.TryParse(valueToParse, NumberStyles.Float, CultureInfo.CurrentCulture, out double result))
            {
                return result; // Si tiene éxito, devolvemos el valor.
            }
            else if (double.TryParse(valueToParse, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                // Si tiene éxito, devolvemos el valor.
                return result;
            }
            else
            {
                // Each input is parsed with the current culture first, then the invariant culture,
                // then with separators rewritten to the culture's own. For example, "41.5" under a
                // ',' culture becomes "41,5" and parses as 41.5.
                if (decimalSeparator == ".")
                {
                    valueToParse = value.Replace(",", decimalSeparator);
                }
                else if (decimalSeparator == ",")
                {
                    valueToParse = value.Replace(".", decimalSeparator);
                }

                if (double.TryParse(valueToParse, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
                {
                    return result;
                }

                // This step applies to cultures whose separator is neither '.' nor ','. It forces
                // the invariant form as the last chance before throwing.
                if (double.TryParse(value.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    return result;
                }
            }

            // Si no se puede convertir en ninguno de los formatos, lanzar una excepción
            throw new FormatException($"Unable to parse '{value}' as a decimal number. Expected format with decimal separator '{decimalSeparator}' or '.'.");
        }

        /// <summary>
        /// Parses a coordinate string and returns a <see cref="CoordinateHelperResult"/> containing latitude and longitude
        /// in decimal degrees (if parsing succeeded) or an error message (if it failed).
        /// </summary>
        /// <remarks>
        /// Supported formats:
        /// <list type="bullet">
        /// <item><description>DD: decimal degrees, e.g.: <c>41.44392433508432, 2.1952693726275213</c> or <c>N41.4 E2.1952</c>.</description></item>
        /// <item><description>DDM: degrees and decimal minutes, e.g.: <c>41° 26.6262′ N, 2° 11.7536′ E</c>.</description></item>
        /// <item><description>DMS: degrees, minutes and decimal seconds, e.g.: <c>41° 26′ 37.572″ N, 2° 11′ 45.217″ E</c>.</description></item>
        /// </list>
        /// Conventions:
        /// <list type="bullet">
        /// <item><description>Direction (hemisphere) is optional: without hemisphere, positive values are assumed.</description></item>
        /// <item><description>If a negative sign is used instead of a hemisphere letter, that sign is respected.</description></item>
        /// </list>
        /// </remarks>
        /// <param name="coordinates">Input string with latitude and longitude separated by comma and/or whitespace.</param>
        /// <param name="errorOnEmptyOrWhitespace">If <c>true</c> and input is null/whitespace, returns an error result.
        /// If <c>false</c> and input is null/whitespace, returns a successful result with zero values and empty error.</param>
        /// <returns>
        /// A <see cref="CoordinateHelperResult"/> whose properties contain:
        /// <list type="bullet">
        /// <item><description><see cref="CoordinateHelperResult.IsSuccess"/>: indicates success.</description></item>
        /// <item><description><see cref="CoordinateHelperResult.Latitude"/> and <see cref="CoordinateHelperResult.Longitude"/>: decimal degrees.</description></item>
        /// <item><description><see cref="CoordinateHelperResult.ErrorMessage"/>: error message if applicable, if everything works it has an empty value.</description></item>
        /// </list>
        /// </returns>
        internal static CoordinateHelperResult ParseCoordinateString(string coordinates, bool errorOnEmptyOrWhitespace = false)
        {
            // DD
            // Latitude: 41.4439243350843, Longitude: 2.1952693726275213
            // N41.4 E2.1952

            // DDM
            // 41° 26.6262′ N, 2° 11.7536′ E

            // DMS
            // 41° 26′ 37.572″ N, 2° 11′ 45.217″ E

            //Convenío: la ausencia de dirección (-,S,N,W,E) significa valores positivos.
            //Convenío: si aparece un signo '-' en lugar de la letra de dirección, se respeta
            if (String.IsNullOrWhiteSpace(coordinates))
            {
                // Blank input either fails or succeeds with 0,0, depending on the caller's flag. A
                // success at 0,0 cannot be told apart from a real position at 0,0 by its values
                // alone.
                if (errorOnEmptyOrWhitespace)
                {
                    return new CoordinateHelperResult(
                    isSuccess: false,
                    latitude: 0,
                    longitude: 0,
                    errorMessage: "Coordinates string is null or white space");
                }

                return new CoordinateHelperResult(
                isSuccess: true,
                latitude: 0,
                longitude: 0,
                errorMessage: "");
            }

            // The patterns are anchored with ^ and $, so surrounding whitespace would otherwise
            // prevent any match.
            string trimmedCoordinates = coordinates.Trim();

            // Crear los objetos Regex
            Regex ddRegex = new Regex(ddPattern);

            // Hacer coincidir la entrada con los patrones
            Match ddMatch = ddRegex.Match(trimmedCoordinates);

            // The patterns are tried in order DD, DDM, DMS, and the first match decides the
            // format. An input the DD pattern accepts is never read as DDM or DMS.
            if (ddMatch.Success)
            {
                try
                {
                    // Direction groups may be empty. Only "-" and "S" for latitude, or "-" and "W"
                    // for longitude, make a value negative. Empty, "+", "N" and "E" leave it
                    // positive.
                    string dir1 = ddMatch.Groups["latitudeDirection"].Value;
                    double val1 = ParseDoubleWithCultureSupport(ddMatch.Groups["latitude"].Value);
                    string dir2 = ddMatch.Groups["longitudeDirection"].Value;
                    double val2 = ParseDoubleWithCultureSupport(ddMatch.Groups["longitude"].Value);

                    // DD
                    var latitude = Math.Abs(val1);
                    // The number groups hold only digits and separators, so the values are already
                    // non-negative. The sign comes only from the direction text.
                    var longitude = Math.Abs(val2);

                    if (dir1 == "-" || dir1 == "S")
                    {
                        latitude *= -1;
                    }

                    if (dir2 == "-" || dir2 == "W")
                    {
                        longitude *= -1;
                    }

                    // Failed range checks return the computed values along with the error.
                    // Exception failures return 0,0 instead.
                    if (latitude > 90 || latitude < -90)
                    {
                        return new CoordinateHelperResult(
                            isSuccess: false,
                            latitude: latitude,
                            longitude: longitude,
                            errorMessage: "Invalid latitude or longitude value.");
                    }

                    if (longitude > 180 || longitude < -180)
                    {
                        return new CoordinateHelperResult(
                            isSuccess: false,
                            latitude: latitude,
                            longitude: longitude,
                            errorMessage: "Invalid latitude or longitude value.");
                    }

                    return new CoordinateHelperResult(
                        isSuccess: true,
                        latitude: latitude,
                        longitude: longitude,
                        errorMessage: "");
                }
                catch (Exception ex)
                {
                    // ParseDoubleWithCultureSupport may throw FormatException. The message is kept
                    // so the caller can tell which format was recognised but could not be read.
                    return new CoordinateHelperResult(
                                isSuccess: false,
                                latitude: 0,
                                longitude: 0,
                                errorMessage: "Error parsing Decimal Degrees (DD) coordinates: " + ex.Message);
                }
            }

            Regex ddmRegex = new Regex(ddmPattern);

            Match ddmMatch = ddmRegex.Match(trimmedCoordinates);

            if (ddmMatch.Success)
            {
                try
                {
                    string latitudeDirection = ddmMatch.Groups["latitudeDirection"].Value;
                    // Degrees are whole numbers here. A digit string too long for int throws
                    // OverflowException, which the catch turns into an error result.
                    int latitude = int.Parse(ddmMatch.Groups["latitude"].Value);
                    double latitudeMinutes = ParseDoubleWithCultureSupport(ddmMatch.Groups["latitudeMinutes"].Value);
                    string longitudeDirection = ddmMatch.Groups["longitudeDirection"].Value;
                    int longitude = int.Parse(ddmMatch.Groups["longitude"].Value);
                    double longitudeMinutes = ParseDoubleWithCultureSupport(ddmMatch.Groups["longitudeMinutes"].Value);

                    // DMD to DD

                    var latitudeAux = latitude + (latitudeMinutes / 60);

                    var longitudeAux = longitude + (longitudeMinutes / 60);

                    // The sign is applied after degrees and minutes are combined, so minutes
                    // always deepen the value away from zero. For example, S 41° 30′ gives -41.5,
                    // not -40.5.
                    if (latitudeDirection == "-" || latitudeDirection == "S")
                    {
                        latitudeAux *= -1;
                    }

                    if (longitudeDirection == "-" || longitudeDirection == "W")
                    {
                        longitudeAux *= -1;
                    }

                    // Minutes are not limited to below 60, so 89° 90′ becomes 90.5 and is rejected
                    // only by this overall range check.
                    if (latitudeAux > 90 || latitudeAux < -90)
                    {
                        return new CoordinateHelperResult(
                            isSuccess: false,
                            latitude: latitudeAux,
                            longitude: longitudeAux,
                            errorMessage: "Invalid latitude or longitude value.");
                    }

                    if (longitudeAux > 180 || longitudeAux < -180)
                    {
                        return new CoordinateHelperResult(
                            isSuccess: false,
                            latitude: latitudeAux,
                            longitude: longitudeAux,
                            errorMessage: "Invalid latitude or longitude value.");
                    }

                    return new CoordinateHelperResult(
                        isSuccess: true,
                        latitude: latitudeAux,
                        longitude: longitudeAux,
                        errorMessage: "");
                }
                catch (Exception ex)
                {
                    return new CoordinateHelperResult(
                                isSuccess: false,
                                latitude: 0,
                                longitude: 0,
                                errorMessage: "Error parsing Degrees and Decimal Minutes (DDM) coordinates: " + ex.Message);
                }
            }

            Regex dmsRegex = new Regex(dmsPattern);

            Match dmsMatch = dmsRegex.Match(trimmedCoordinates);

            if (dmsMatch.Success)
            {
                try
                {
                    string latitudeDirection = dmsMatch.Groups["latitudeDirection"].Value;
                    int latitude = int.Parse(dmsMatch.Groups["latitude"].Value);
                    int latitudeMinutes = int.Parse(dmsMatch.Groups["latitudeMinutes"].Value);
                    double latitudeSeconds = ParseDoubleWithCultureSupport(dmsMatch.Groups["latitudeSeconds"].Value);
                    string longitudeDirection = dmsMatch.Groups["longitudeDirection"].Value;
                    int longitude = int.Parse(dmsMatch.Groups["longitude"].Value);
                    int longitudeMinutes = int.Parse(dmsMatch.Groups["longitudeMinutes"].Value);
                    double longitudeSeconds = ParseDoubleWithCultureSupport(dmsMatch.Groups["longitudeSeconds"].Value);

                    // DMS to DD
                    var latitudeAux = latitude + (latitudeMinutes / 60.0) + (latitudeSeconds / 3600);

                    var longitudeAux = longitude + (longitudeMinutes / 60.0) + (longitudeSeconds / 3600);

                    // As in DDM, the sign is applied to the combined value, and a missing
                    // direction means positive.
                    if (latitudeDirection == "-" || latitudeDirection == "S")
                    {
                        latitudeAux *= -1;
                    }

                    if (longitudeDirection == "-" || longitudeDirection == "W")
                    {
                        longitudeAux *= -1;
                    }

                    // Minutes and seconds are not limited to below 60 here either. Only the final
                    // degree value is checked against ±90 and ±180.
                    if (latitudeAux > 90 || latitudeAux < -90)
                    {
                        return new CoordinateHelperResult(
                            isSuccess: false,
                            latitude: latitudeAux,
                            longitude: longitudeAux,
                            errorMessage: "Invalid latitude or longitude value.");
                    }

                    if (longitudeAux > 180 || longitudeAux < -180)
                    {
                        return new CoordinateHelperResult(
                            isSuccess: false,
                            latitude: latitudeAux,
                            longitude: longitudeAux,
                            errorMessage: "Invalid latitude or longitude value.");
                    }

                    return new CoordinateHelperResult(
                        isSuccess: true,
                        latitude: latitudeAux,
                        longitude: longitudeAux,
                        errorMessage: "");
                }
                catch (Exception ex)
                {
                    // This is reached only when an input matched the DMS pattern but a field
                    // failed to convert. Inputs matching no pattern fall through to the generic
                    // format error.
                    return new CoordinateHelperResult(
                                isSuccess: false,
                                latitude: 0,
                                longitude: 0,
                                errorMessage: "Error parsing Degrees, Minutes, and Seconds (DMS) coordinates: " + ex.Message);
                }
            }

            // Si los patrones no coinciden, la entrada no es un formato DD, DDM o DMS válido
            return new CoordinateHelperResult(
                        isSuccess: false,
                        latitude: 0,
                        longitude: 0,
                        errorMessage: "Invalid input format for coordinates.");
        }
    }

    /// <summary>
    /// Represents the result of a coordinate parsing or conversion operation.
    /// </summary>
    internal class CoordinateHelperResult
    {
        /// <summary>
        /// Indicates whether the operation was successful.
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Gets or sets the latitude in decimal degrees.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude in decimal degrees.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Gets or sets an error message if the operation failed.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinateHelperResult"/> class.
        /// </summary>
        /// <param name="isSuccess">True if the operation succeeded; otherwise false.</param>
        /// <param name="latitude">Latitude in decimal degrees.</param>
        /// <param name="longitude">Longitude in decimal degrees.</param>
        /// <param name="errorMessage">Error message if the operation failed; empty string if successful.</param>
        public CoordinateHelperResult(bool isSuccess, double latitude, double longitude, string errorMessage)
        {
            IsSuccess = isSuccess;
            Latitude = latitude;
            Longitude = longitude;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinateHelperResult"/> class
        /// with default values.
        /// </summary>
        public CoordinateHelperResult()
        {
        }
    }
}
