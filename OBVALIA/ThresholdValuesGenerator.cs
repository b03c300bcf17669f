/*
 * Supplies per-speed threshold rows for one of three tables chosen by the constructor's type
 * number, and picks the row to use for a given speed. GenerateThresholdValues first tries a text
 * file in the application's base directory. If that file is missing or a field fails to parse, it
 * builds the table from a built-in string instead. Both sources use comma-separated rows whose
 * first field is the speed key, in a nine-field layout with a cant value or an eight-field layout
 * without one. CalculateThresholdValuesBasedOnSpeed rebuilds the table on every call, so nothing
 * is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace OBVALIA
{
    internal class ThresholdValuesGenerator
    {
        private Dictionary<int, ThresholdElement> UninterruptedRideThresholds = new Dictionary<int, ThresholdElement>();

        private Dictionary<int, ThresholdElement> MajorRepairThresholds = new Dictionary<int, ThresholdElement>();

        private Dictionary<int, ThresholdElement> CurrentRepairThresholds = new Dictionary<int, ThresholdElement>();

        /// <summary>
        /// Rows are split by ';' and fields by ','; each row here has nine fields, with speed
        /// first, relative cant at index 7 and the J indicator last, using '.' as the decimal
        /// point.
        /// </summary>
        private readonly string uninterruptedRideThresholdValues = "200,4,3,5,4,3,1,5,1.3;180,5,4,6,5,3,1,6,1.6;160,6,6,8,6,4,1,8,2.1;140,7,8,10,8,5,1,12,2.7;120,9,10,12,9,7,1,12,3.3;100,13,14,14,10,7,2,15,4.3;80,17,18,16,10,8,2,20,5.3;70,20,21,18,12,8,2,20,6.1;60,24,25,19,15,8,2,25,7.0;50,29,30,21,17,8,3,25,8.2;40,35,35,23,20,9,3,25,9.6;30,44,40,25,25,9,3,25,11.2;20,53,50,30,32,10,4,25,14.5";

        /// <summary>
        /// Eight-field rows with no cant value, so GenerateInternalThresholdValues sets
        /// RelativeCantThreshold to null for each of them.
        /// </summary>
        private readonly string currentRepairThresholdValues = "200,3,2,4,3,2,1,1.0;160,5,4,6,5,3,1,1.6;140,6,6,8,6,4,1,2.1;120,7,8,10,7,5,1,2.7;100,9,10,12,8,5,2,3.3;80,13,12,14,8,6,2,4.0;60,17,18,16,10,6,2,5.0;40,20,20,18,12,8,3,6.0";

        /// <summary>
        /// Same eight-field layout, with speeds from 200 down to 80, so any lower speed is given
        /// the 80 row.
        /// </summary>
        private readonly string majorRepairThresholdValues = "200,3,2,3,2,2,1,0.9;160,4,3,5,2,2,1,1.2;140,5,4,5,3,3,1,1.5;120,5,5,6,3,3,1,1.7;100,7,6,6,4,4,1,2.0;80,8,8,7,4,4,1,2.4";

        /// <summary>
        /// 1, 2 or 3 selects the uninterrupted ride, current repair or major repair table; any
        /// other value leaves the table empty.
        /// </summary>
        private int thresholdType;

        internal ThresholdValuesGenerator(int thresholdType)
        {
            this.thresholdType = thresholdType;
        }

        internal Dictionary<int, ThresholdElement> GenerateThresholdValues()
        {
            Dictionary<int, ThresholdElement> thresholdDictionary = new Dictionary<int, ThresholdElement>();
            switch (thresholdType)
            {
                case 1:
                    // If the reader returns false, the rows it had already added are dropped,
                    // because the variable is replaced by the built-in table. An exception from
                    // the reader, such as a short row or a repeated speed, propagates and gives no
                    // fallback.
                    if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "UninterruptedRide.txt") && ReadThresholdsValue(AppDomain.CurrentDomain.BaseDirectory + "UninterruptedRide.txt", thresholdDictionary))
                        return thresholdDictionary;
                    else
                        thresholdDictionary = GenerateInternalThresholdValues(uninterruptedRideThresholdValues);
                    break;
                case 2:
                    if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CurrentRepair.txt") && ReadThresholdsValue(AppDomain.CurrentDomain.BaseDirectory + "CurrentRepair.txt", thresholdDictionary))
                        return thresholdDictionary;
                    else
                        thresholdDictionary = GenerateInternalThresholdValues(currentRepairThresholdValues);
                    break;
                case 3:
                    if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "MajorRepair.txt") && ReadThresholdsValue(AppDomain.CurrentDomain.BaseDirectory + "MajorRepair.txt", thresholdDictionary))
                        return thresholdDictionary;
                    else
                        thresholdDictionary = GenerateInternalThresholdValues(majorRepairThresholdValues);
                    break;
            }
            // Holds the built-in table after a fallback, or stays empty for an unknown type.
            return thresholdDictionary;
        }

        /// <summary>
        /// Lines whose first field is not an integer are skipped, so header or blank lines are
        /// tolerated. After one bad field, isCorrect stays false and no later row is added. A data
        /// row of 8 fields is read in the repair layout, without a cant value; one with fewer than
        /// 8 fields throws, and so does a repeated speed.
        /// </summary>
        private static bool ReadThresholdsValue(string path, Dictionary<int, ThresholdElement> thresholdDictionary)
        {
            bool isCorrect = true;
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    var line = sr.ReadLine();
                    int i;
                    if (line != null && Int32.TryParse(line.Split(',')[0], out i))
                    {
                        var values = line.Split(',');
                        var element = new ThresholdElement();
                        // Each field is tested before it is parsed, and a failure only clears the
                        // flag, so the rest of the row is still read but the element is not
                        // stored.
                        if (CheckIfCorrectFormat(values[1], TypeCode.Int32))
                            element.VerticalWavinessThreshold = Int32.Parse(values[1]);
                        else
                            isCorrect = false;
                        if (CheckIfCorrectFormat(values[2], TypeCode.Int32))
                            element.HorizontalWavinessThreshold = Int32.Parse(values[2]);
                        else
                            isCorrect = false;
                        if (CheckIfCorrectFormat(values[3], TypeCode.Int32))
                            element.TwistThreshold = Int32.Parse(values[3]);
                        else
                            isCorrect = false;
                        if (CheckIfCorrectFormat(values[4], TypeCode.Int32))
                            element.WideningThreshold = Int32.Parse(values[4]);
                        else
                            isCorrect = false;
                        if (CheckIfCorrectFormat(values[5], TypeCode.Int32))
                            element.NarrowingThreshold = Int32.Parse(values[5]);
                        else
                            isCorrect = false;
                        if (CheckIfCorrectFormat(values[6], TypeCode.Int32))
                            element.GradientThreshold = Int32.Parse(values[6]);
                        else
                            isCorrect = false;
                        // An 8-field row is the repair layout: no cant value, and the quality
                        // indicator is the last field.
                        if (values.Length != 8)
                        {
                            // Rows of nine or more fields take the cant from index 7, and anything
                            // past index 8 is ignored.
                            if (CheckIfCorrectFormat(values[7], TypeCode.Int32))
                                element.RelativeCantThreshold = Int32.Parse(values[7]);
                            else
                                isCorrect = false;
                        }
                        // As in the built-in tables, the decimal separator is '.' whatever the
                        // machine settings, since ',' separates the fields.
                        if (CheckIfCorrectFormat(values[values.Length == 8 ? 7 : 8], TypeCode.Double))
                            element.JIndicatorThreshold = double.Parse(values[values.Length == 8 ? 7 : 8], CultureInfo.InvariantCulture);
                        else
                            isCorrect = false;

                        if (isCorrect)
                            thresholdDictionary.Add(Int32.Parse(values[0]), element);
                    }
                }
            }
            // Also true for a file with no data rows, which GenerateThresholdValues then returns
            // as an empty table rather than falling back.
            return isCorrect;
        }

        /// <summary>
        /// Integers are checked with the current culture, as the later Int32.Parse calls use.
        /// Doubles are checked with the invariant culture and Float|AllowThousands, the styles that
        /// double.Parse(string, provider) applies, so a passed check means the parse succeeds. Any
        /// other type code returns true.
        /// </summary>
        private static bool CheckIfCorrectFormat(string element, TypeCode typecode)
        {
            bool isCorrect = true;
            if (typecode.Equals(TypeCode.Int32))
            {
                int result;
                isCorrect = Int32.TryParse(element, out result);
            }
            if (typecode.Equals(TypeCode.Double))
            {
                double result;
                isCorrect = double.TryParse(element, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
            }
            return isCorrect;
        }

        /// <summary>
        /// The field count picks the layout: '200,3,2,4,3,2,1,1.0' has eight fields, so the J
        /// indicator comes from index 7 and the cant is null. Parsing is unchecked, so a malformed
        /// row or a repeated speed throws.
        /// </summary>
        private static Dictionary<int, ThresholdElement> GenerateInternalThresholdValues(string values)
        {
            Dictionary<int, ThresholdElement> thresholdDictionary = new Dictionary<int, ThresholdElement>();

            var listOfValues = values.Split(';').ToList();

            foreach (var value in listOfValues)
            {
                var valueItems = value.Split(',');
                var thresholdElement = new ThresholdElement();
                if (valueItems.Length == 9)
                {
                    thresholdElement.VerticalWavinessThreshold = Int32.Parse(valueItems[1]);
                    thresholdElement.HorizontalWavinessThreshold = Int32.Parse(valueItems[2]);
                    thresholdElement.TwistThreshold = Int32.Parse(valueItems[3]);
                    thresholdElement.WideningThreshold = Int32.Parse(valueItems[4]);
                    thresholdElement.NarrowingThreshold = Int32.Parse(valueItems[5]);
                    thresholdElement.GradientThreshold = Int32.Parse(valueItems[6]);
                    thresholdElement.RelativeCantThreshold = Int32.Parse(valueItems[7]);
                    thresholdElement.JIndicatorThreshold = double.Parse(valueItems[8], CultureInfo.InvariantCulture);
                    thresholdDictionary.Add(Int32.Parse(valueItems[0]), thresholdElement);
                }
                else
                {
                    thresholdElement.VerticalWavinessThreshold = Int32.Parse(valueItems[1]);
                    thresholdElement.HorizontalWavinessThreshold = Int32.Parse(valueItems[2]);
                    thresholdElement.TwistThreshold = Int32.Parse(valueItems[3]);
                    thresholdElement.WideningThreshold = Int32.Parse(valueItems[4]);
                    thresholdElement.NarrowingThreshold = Int32.Parse(valueItems[5]);
                    thresholdElement.GradientThreshold = Int32.Parse(valueItems[6]);
                    thresholdElement.RelativeCantThreshold = null;
                    thresholdElement.JIndicatorThreshold = double.Parse(valueItems[7], CultureInfo.InvariantCulture);
                    thresholdDictionary.Add(Int32.Parse(valueItems[0]), thresholdElement);
                }
            }
            return thresholdDictionary;
        }


        internal ThresholdElement CalculateThresholdValuesBasedOnSpeed(int speed)
        {
            // Rebuilds the table, rereading any file, on each call. An empty table makes
            // Keys.Max() below throw InvalidOperationException.
            var speedValueDictionary = GenerateThresholdValues();
            var thresholdElement = new ThresholdElement();

            if (speedValueDictionary.ContainsKey(speed))
                thresholdElement = speedValueDictionary[speed];
            else
            {
                // Speeds outside the table's range clamp to the end row: on the built-in ride
                // table, 250 gives the 200 row and 10 gives the 20 row.
                var max = speedValueDictionary.Keys.Max();
                if (speed > max)
                    thresholdElement = speedValueDictionary[max];

                var min = speedValueDictionary.Keys.Min();
                if (speed < min)
                    thresholdElement = speedValueDictionary[min];

                if (speed > min && speed < max)
                {
                    // When two keys are equally near, the one met first in the dictionary's
                    // enumeration is taken.
                    var minDiff = speedValueDictionary.Keys.Min(n => Math.Abs(speed - n));
                    var closest = speedValueDictionary.Keys.First(n => Math.Abs(speed - n) == minDiff);
                    // Takes the neighbouring key on the far side of the nearest one, which is the
                    // other end of the interval holding the speed. On the built-in ride table, 175
                    // is nearest 180, so the next key down, 160, is used; 165 is nearest 160, so
                    // 180 is used.
                    if (closest > speed)
                        thresholdElement = speedValueDictionary[speedValueDictionary.Keys.OrderByDescending(i => i).SkipWhile(x => x != closest).Skip(1).FirstOrDefault()];
                    else
                        thresholdElement = speedValueDictionary[speedValueDictionary.Keys.OrderBy(i => i).SkipWhile(x => x != closest).Skip(1).FirstOrDefault()];
                }
            }
            return thresholdElement;
        }
    }
}
