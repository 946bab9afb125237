/*
 * Holds how wordset objects are ordered: a direction plus three sort fields ranked by priority.
 * getAttributes turns the four settings into a Hashtable of enum-name strings, and setAttributes
 * reads such a table back through the two private token parsers. Missing or unrecognized tokens
 * fall back to Ascending and None, the same values the fields start with. SortFieldToString gives
 * display labels, and Clone copies all four settings into a new instance.
 */
using System;
using System.Collections;
using System.Linq;

namespace Automate.Model
{
    /// <summary>
    /// Defines how wordset objects are sorted.
    /// </summary>
    public class SortCriteria : IPersistable, ICloneable
    {
        /// <summary>
        /// Get all the attributes together as a hashtable.
        /// </summary>
        /// <returns></returns>
        public Hashtable getAttributes()
        {
            // Each value is the enum member's name from ToString, such as "Descending" or
            // "Patient_MRN", which is the exact form the token parsers in setAttributes compare
            // against.
            Hashtable attributes = new Hashtable();
            attributes.Add("SortDirection", SortDirection.ToString());
            attributes.Add("SortField1", SortField1.ToString());
            attributes.Add("SortField2", SortField2.ToString());
            attributes.Add("SortField3", SortField3.ToString());
            return attributes;
        }


        /// <summary>
        /// Sort direction.
        /// </summary>
        public SortDirections SortDirection = SortDirections.Ascending;

        /// <summary>
        /// Field to use for sorting (highest priority).
        /// </summary>
        public SortFields SortField1 = SortFields.None;

        /// <summary>
        /// Field to use for sorting, if needed (2nd highest priority).
        /// </summary>
        public SortFields SortField2 = SortFields.None;

        /// <summary>
        /// Field to use for sorting, if needed (3rd highest priority).
        /// </summary>
        public SortFields SortField3 = SortFields.None;


        /// <summary>
        /// Possible SortDirections
        /// </summary>
        public enum SortDirections
        {
            Ascending,
            Descending
        }

        /// <summary>
        /// Possible SortFields
        /// </summary>
        public enum SortFields
        {
            /// <summary>
            /// A new member here also needs a case in loadSortFieldFromToken, or a saved value
            /// reads back as None, and a case in SortFieldToString, or it displays as an empty
            /// string.
            /// </summary>
            Dictating_Last_Name,
            Dictating_First_Name,
            Patient_MRN,
            Patient_Last_Name,
            Patient_First_Name,
            Trans_Account,
            Worktype,
            Date,
            Date_Of_Service,
            /// <summary>
            /// None is both the starting value of the three field settings and the result for any
            /// token that cannot be parsed.
            /// </summary>
            None
        }

        /// <summary>
        /// Set attributes from hashtable.
        /// </summary>
        /// <param name="ht"></param>
        public void setAttributes(Hashtable ht)
        {
            // A missing key yields null, which the loaders map to the default; a value that is
            // present but not a string makes the cast throw InvalidCastException.
            SortDirection = loadSortDirectionFromToken((string)ht["SortDirection"]);
            SortField1 = loadSortFieldFromToken((string)ht["SortField1"]);
            SortField2 = loadSortFieldFromToken((string)ht["SortField2"]);
            SortField3 = loadSortFieldFromToken((string)ht["SortField3"]);
        }

        /// <summary>
        /// Convert a string to an SortDirections.
        /// </summary>
        /// <param name="token">String token.</param>
        private SortDirections loadSortDirectionFromToken(string token)
        {
            // A missing token gives the same result as the field's starting value, so an absent
            // entry leaves the default direction.
            if (token == null) return SortDirections.Ascending;

            switch (token)
            {
                // string.Equals here is ordinal and case-sensitive, so "Descending" matches the
                // next case but "descending" falls through to the default and gives Ascending.
                case var name when name.Equals(SortDirections.Ascending.ToString()):
                    {
                        return SortDirections.Ascending;
                    }
                case var name when name.Equals(SortDirections.Descending.ToString()):
                    {
                        return SortDirections.Descending;
                    }
                // Any token that is not an exact direction name, including an empty string, is
                // read as Ascending.
                default:
                    {
                        return SortDirections.Ascending;
                    }
            }
        }

        /// <summary>
        /// Convert a string to a SortFields.
        /// </summary>
        /// <param name="token">String token.</param>
        private SortFields loadSortFieldFromToken(string token)
        {
            // Null maps to None, so a missing lower-priority field means that sort level is
            // unused.
            if (token == null) return SortFields.None;
            switch (token)
            {
                // Matches the exact names written by getAttributes; a display label such as "Date
                // of Service" from SortFieldToString does not equal "Date_Of_Service" and would
                // parse as None.
                case var name when name.Equals(SortFields.Dictating_Last_Name.ToString()):
                    {
                        return SortFields.Dictating_Last_Name;
                    }
                case var name when name.Equals(SortFields.Dictating_First_Name.ToString()):
                    {
                        return SortFields.Dictating_First_Name;
                    }
                case var name when name.Equals(SortFields.Patient_MRN.ToString()):
                    {
                        return SortFields.Patient_MRN;
                    }
                case var name when name.Equals(SortFields.Patient_Last_Name.ToString()):
                    {
                        return SortFields.Patient_Last_Name;
                    }
                case var name when name.Equals(SortFields.Patient_First_Name.ToString()):
                    {
                        return SortFields.Patient_First_Name;
                    }
                case var name when name.Equals(SortFields.Trans_Account.ToString()):
                    {
                        return SortFields.Trans_Account;
                    }
                case var name when name.Equals(SortFields.Worktype.ToString()):
                    {
                        return SortFields.Worktype;
                    }
                case var name when name.Equals(SortFields.Date.ToString()):
                    {
                        return SortFields.Date;
                    }
                case var name when name.Equals(SortFields.Date_Of_Service.ToString()):
                    {
                        return SortFields.Date_Of_Service;
                    }
                case var name when name.Equals(SortFields.None.ToString()):
                    {
                        return SortFields.None;
                    }
                // Unknown tokens and an explicit "None" both give None, so a bad entry cannot be
                // told apart from an unused field once it is loaded.
                default:
                    {
                        return SortFields.None;
                    }
            }
        }

        /// <summary>
        /// Convert a SortField to a string.
        /// </summary>
        /// <param name="field">Field to convert.</param>
        /// <returns></returns>
        public string SortFieldToString(SortFields field)
        {
            // Returns human-readable labels, which differ from the ToString names used for
            // persistence, so these labels must not be passed back into setAttributes.
            switch (field)
            {
                case SortFields.Date: return "Date";
                case SortFields.Date_Of_Service: return "Date of Service";
                case SortFields.Dictating_First_Name: return "Dictating Physician's First Name";
                case SortFields.Dictating_Last_Name: return "Dictating Physician's Last Name";
                case SortFields.None: return "None";
                case SortFields.Patient_First_Name: return "Patient's First Name";
                case SortFields.Patient_Last_Name: return "Patient's Last Name";
                case SortFields.Patient_MRN: return "Patient's MRN";
                case SortFields.Trans_Account: return "Transcription Account";
                case SortFields.Worktype: return "Worktype";
                // Reached only for values outside the declared members, such as an integer cast to
                // SortFields, and gives an empty label.
                default: return "";
            }
        }

        /// <summary>
        /// Clone a SortCriterea.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // All four settings are enum values, so the copy shares no state with the original and
            // later changes to either one leave the other unchanged.
            SortCriteria sc = new SortCriteria();
            sc.SortDirection = this.SortDirection;
            sc.SortField1 = this.SortField1;
            sc.SortField2 = this.SortField2;
            sc.SortField3 = this.SortField3;
            return sc;
        }
    }
}
