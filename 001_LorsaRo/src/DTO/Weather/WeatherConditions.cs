/*
 * Holds one weather report as display strings and picks a generic condition image from a numeric
 * provider code. Every text field starts as "No Data", so an unfilled report still shows
 * something, and the day name starts as today's local day. Setting Code is the one step with
 * logic: it parses the code, maps it through GetWeatherImgName and stores the resulting path in
 * NewImage. Condition feeds the quote-escaped NewLib. Image is stored separately, and setting Code
 * does not touch it.
 */
using System;
using System.Globalization;

namespace LorsaRo.DTO.Weather
{
    public class WeatherConditions
    {
        /// <summary>
        /// The placeholder is filled with the image name, so "rain" gives Images/weather/rain.png.
        /// </summary>
        private const string str_formatImage = "Images/weather/{0}.png";

        /// <summary>
        /// Starts as the current culture but is replaced by the constructor's argument.
        /// </summary>
        private CultureInfo _definedCulture = CultureInfo.CurrentCulture;

        // parameter with default values to prevent errors on display.
        private string city = "No Data", dayOfWeek = DateTime.Now.DayOfWeek.ToString();
        private string condition = "No Data", tempF = "No Data";
        private string tempC = "No Data", humidity = "No Data";
        private string precipMM = "No Data", precipMMPrecise = "No Data";
        private string precipInch = "No Data", windK = "No Data";
        private string windM = "No Data", highF = "No Data";
        private string lowF = "No Data", highC = "No Data";
        private string lowC = "No Data";
        private string image = String.Empty;
        private string code = String.Empty; // Codification reference from weather providers
        private string newLib = String.Empty;

        private string winddirection = string.Empty;

        private string newImage = string.Empty;

        /// <summary>
        /// The culture only sets DefinedCulture. The day name comes from the DayOfWeek enum name,
        /// so it is English whatever culture is passed.
        /// </summary>
        public WeatherConditions(CultureInfo culture)
        {
            DefinedCulture = culture;
        }

        public CultureInfo DefinedCulture
        {
            get { return _definedCulture; }
            set { _definedCulture = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        public string Condition
        {
            get { return condition; }
            // Writes both fields, so NewLib follows the latest Condition.
            set { newLib = condition = value; }
        }

        public string TempF
        {
            get { return tempF; }
            set { tempF = value; }
        }

        public string TempC
        {
            get { return tempC; }
            set { tempC = value; }
        }

        public string Humidity
        {
            get { return humidity; }
            set { humidity = value; }
        }

        public string WindK
        {
            get { return windK; }
            set { windK = value; }
        }

        public string WindM
        {
            get { return windM; }
            set { windM = value; }
        }
        public string WindDirection
        {
            get { return winddirection; }
            set { winddirection = value; }
        }

        public string PrecipMM
        {
            get { return precipMM; }
            set { precipMM = value; }
        }

        public string PrecipMMPrecise
        {
            get { return precipMMPrecise; }
            set { precipMMPrecise = value; }
        }

        public string PrecipInch
        {
            get { return precipInch; }
            set { precipInch = value; }
        }

        public string DayOfWeek
        {
            get { return dayOfWeek; }
            set { dayOfWeek = value; }
        }

        public string HighF
        {
            get { return highF; }
            set { highF = value; }
        }

        public string LowF
        {
            get { return lowF; }
            set { lowF = value; }
        }

        public string HighC
        {
            get { return highC; }
            set { highC = value; }
        }

        public string LowC
        {
            get { return lowC; }
            set { lowC = value; }
        }

        public string Image
        {
            get { return image; }
            set { image = value; }
        }

        public string Code
        {
            get { return code; }
            set
            {
                // A code that is null or not an integer parses to 0, which falls through to the
                // sunny default; for example "abc" gives Images/weather/sunny.png.
                code = value; int idImage;
                int.TryParse(code, out idImage);
                NewImage = string.Format(str_formatImage, GetWeatherImgName(idImage));

            }
        }

        /// <summary>
        /// Each single quote becomes a backslash followed by the quote. Condition must not have
        /// been set to null, since Replace runs on the stored value.
        /// </summary>
        public string NewLib { get { return newLib.Replace("'", @"\'"); } }

        /// <summary>
        /// This property can also be written directly, so a caller can override the path that Code
        /// computed; the next Code assignment overwrites it again.
        /// </summary>
        public string NewImage
        {
            get { return newImage; }
            set
            {
                newImage = value;
            }
        }

        /// <summary>
        /// Naming convention for the generic weather images
        /// </summary>
        /// <param name="id">Weather Static Image Id (e.g.: 200 or 800 or 920)</param>
        /// <returns>Name of the selected image</returns>
        private string GetWeatherImgName(int id)
        {
            // Ids that match no branch below, such as 0, 100, 805 or 950, keep this default.
            string imgName = "sunny";     // default value

            // thunderstorm
            if ((id >= 200) && (id < 300))
            {
                imgName = "thunderstorm";      // lightning cloud
            }

            // drizzle
            else if ((id >= 300) && (id < 500))
            {
                // Drizzle ids 300 to 499 reuse the thunderstorm image.
                imgName = "thunderstorm";
            }

            // rain
            else if ((id >= 500) && (id < 600))
            {
                imgName = "rain";
            }

            // snow 
            else if ((id >= 600) && (id < 700))
            {
                imgName = "snow";
            }

            // atmosphere (including fog, etc.)
            else if ((id >= 700) && (id < 800))
            {
                // Atmosphere ids 700 to 799 show the partly cloudy image.
                imgName = "partlycloudy";
            }

            // clear
            else if (id == 800)
            {
                imgName = "sunny";
            }

            // clouds
            else if (id == 801)
            {
                imgName = "partlycloudy";
            }
            else if ((id == 802) || (id == 803))
            {
                imgName = "cloudy";
            }
            else if (id == 804)
            {
                imgName = "cloudy";
            }

            // extreme weather
            else if ((id >= 900) && (id < 903))
            {
                // Ids 900 to 903 all give wintermix; the separate 903 branch below returns the
                // same name.
                imgName = "wintermix";
            }
            else if (id == 903)
            {
                imgName = "wintermix";
            }
            else if (id == 904)
            {
                imgName = "sunny";
            }
            else if ((id == 905) || (id >= 951))
            {
                // This test comes before the 906 branch but cannot catch 906, because 906 is below
                // 951; for example, 905 or 960 give partlycloudy.
                imgName = "partlycloudy";
            }

            else if (id == 906)
            {
                imgName = "rainsun";
            }

            // Example: 521 falls in 500 to 599, so the Code setter stores Images/weather/rain.png.
            return imgName;
        }


    }
}
