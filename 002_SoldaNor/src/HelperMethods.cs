using NetOffice.DAOApi;
using NetOffice.DAOApi.Enums;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ScintillaNET;
using Antlr.Runtime;
using System.Reflection;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Management;
using DiffMatchPatch;

namespace SoldaNor
{
    /// <summary>
    /// Class containing helper methods for dealing with native access objects and common methods
    /// to all QueryDef objects.
    /// </summary>
    static class HelperMethods
    {
        /// <summary>
        /// This is the long-standing limit to SQL length in a QueryDef property.
        /// </summary>
        public const int MAX_QUERYDEF_PROP_SIZE = 5000;

        /// <summary>
        /// GUID of the SQL editor... do not change
        /// </summary>
        internal static Guid SQL_Editor_GUID
        {
            get
            {
                // This value names the per-user registry subkey below, so any change to it leaves
                // previously stored login settings unreachable.
                return Assembly.GetAssembly(typeof(Editor2)).GetType().GUID;
            }
        }

        /// <summary>
        /// Reads a string value from the per-user subkey. Returns an empty string when either the
        /// subkey or the value is missing.
        /// </summary>
        internal static string GetRegistryValue( string Key )
        {
            string GUID = SQL_Editor_GUID.ToString().ToUpper();

            string Subkey  = string.Format( @"Software\GarveNex, LLC\{0}", "{" + GUID + "}" );

            using( Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Subkey))
            {
               if( key != null )
                    return (string)key.GetValue(Key, "");

                return "";
            }
        }

        internal static void SetRegistryValue( string Key, string value)
        {
            string GUID = SQL_Editor_GUID.ToString().ToUpper();

            string Subkey  = string.Format( @"Software\GarveNex, LLC\{0}", "{" + GUID + "}" );

            // CreateSubKey opens the subkey, or creates it on the first write.
            using( Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Subkey))
            {
                key.SetValue( Key, value );
            }

        }
        internal static string RegistryUsername
        {
            get
            {
                string un = GetRegistryValue("DefaultUsername");
                // An empty or missing username falls back to the resource default. The default is
                // written back so later reads find it stored.
                if (string.IsNullOrEmpty(un))
                {
                    un = Properties.Resources.AdminUsername;
                    SetRegistryValue("DefaultUsername", un);
                }

                return un;
            }
            set
            {
                SetRegistryValue("DefaultUsername", value);
            }
        }
        internal static string RegistryPassword
        {
            get
            {
                string pwd = GetRegistryValue("DefaultPassword");
                // Empty means no saved password and is returned as is; anything else is decoded.
                if( ! string.IsNullOrEmpty(pwd))
                    pwd = UnprotectPassword(pwd);

                return pwd;
            }
            set
            {
                // Clearing stores an empty string rather than deleting the value, and the getter
                // reads that as no password.
                if (string.IsNullOrEmpty(value))
                    SetRegistryValue("DefaultPassword", "");
                else
                    SetRegistryValue("DefaultPassword", ProtectPassword(value));
            }
        }

        private static string ProtectPassword(string value)
        {
            // DPAPI with CurrentUser scope and no extra entropy, so only the same Windows user can
            // unprotect the stored Base64.
            byte[] data = ProtectedData.Protect(HelperMethods.Encoding.GetBytes(value), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        private static string UnprotectPassword(string value)
        {
            // A value that fails to unprotect is taken as plain Base64 text and decoded with
            // Decrypt. Invalid Base64 there still throws.
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser);
                return HelperMethods.Encoding.GetString(data);
            }
            catch (CryptographicException)
            {
                // Value stored in the earlier encoded form
                return Decrypt(value);
            }
        }

        /// <summary>
        /// Gets the value of a named property from a QueryDef.
        /// </summary>
        /// <typeparam name="T">Specific type of the property value.</typeparam>
        /// <param name="QueryDef">COMObject pointing to the QueryDef data.</param>
        /// <param name="GlobalIdentifier">String identifying the entry's valid Property name.</param>
        /// <returns>Value of the property if it exists, else default value</returns>
        internal static T GetProperty<T>( DatabaseProxy db, QueryDef QueryDef, object propertyNameOrGlobalIdentifier, bool dipsoseQueryDefChildren = true )
        {
            int propPatch = 0;
            string propertyName = string.Empty;

            // Accepts either an enum member, resolved through its StringValueAttribute, or a
            // literal property name. Any other type fails the string cast.
            if (propertyNameOrGlobalIdentifier is GlobalIdentifiers)
            {
                propertyName = StringValueAttribute.GetStringValue((GlobalIdentifiers)propertyNameOrGlobalIdentifier);
            }
            else
            {
                propertyName = (string)propertyNameOrGlobalIdentifier;
            }

            // Values too long for a property are stored as "Ptr:" followed by a side-table record
            // id, and such markers are followed to the side table here.
            T retVal = HelperMethods.GetProperty<T>(QueryDef, propertyName, dipsoseQueryDefChildren);
            // Only string values carry the marker. An id of 0, or digits that fail to parse,
            // return the raw "Ptr:" text unchanged.
            if ( (retVal != null) && (retVal.GetType() == typeof(string)) && ((retVal as string).StartsWith("Ptr:") == true))
            {
                int.TryParse((retVal as string).Substring(4), out propPatch);
                if (propPatch != 0)
                {
                    return (T)(object)db.PropertyTable(propertyName, null, ref propPatch );
                }
            }

            return retVal;
        }

        internal static void SetProperty( DatabaseProxy db, QueryDef QueryDef, GlobalIdentifiers GlobalIdentifier, Object PropertyValue )
        {
            string propertyName = StringValueAttribute.GetStringValue(GlobalIdentifier);
            // Only null and exact string values take the side-table path. Other types are written
            // straight to the QueryDef.
            if ((PropertyValue == null) || (PropertyValue.GetType() == typeof(string)))
            {
                int propPatch = 0;
                // Reading the current raw value finds any existing side-table id, so it can be
                // deleted or reused.
                string strval = HelperMethods.GetProperty<string>(QueryDef, propertyName);
                if ( (strval != null) && (strval.StartsWith("Ptr:") == true))
                {
                    int.TryParse(strval.Substring(4), out propPatch);
                    // Null deletes the side-table record, and the final SetProperty call removes
                    // the property itself.
                    if (PropertyValue == null)
                    {
                        db.DeletePropertyTableRecord(propertyName, ref propPatch);
                    }
                }

                // Strings over MAX_QUERYDEF_PROP_SIZE go to the side table: 5000 characters stay
                // inline, 5001 do not. propPatch goes in as the existing id or 0, and whatever the
                // call leaves in it becomes the stored marker.
                if ((PropertyValue != null) && ((PropertyValue as string).Length > MAX_QUERYDEF_PROP_SIZE))
                {
                    db.PropertyTable(propertyName, PropertyValue as string, ref propPatch);
                    HelperMethods.SetProperty(QueryDef, propertyName, "Ptr:" + propPatch.ToString());
                    return;
                }
            }
            HelperMethods.SetProperty(QueryDef, propertyName, PropertyValue);
        }

        internal static bool PropertyExists( QueryDef QueryDef, GlobalIdentifiers GlobalIdentifier )
        {
            return PropertyExists(QueryDef, StringValueAttribute.GetStringValue(GlobalIdentifier));
        }

        /// <summary>
        /// The name match ignores case, and FirstOrDefault over no matches yields false. Children
        /// of both objects are always disposed.
        /// </summary>
        internal static bool PropertyExists(QueryDef QueryDef, string PropertyName)
        {
            NetOffice.DAOApi.Properties qdProps = QueryDef.Properties;

            try
            {
                return
                (
                        from Property Prop in qdProps.Cast<Property>()
                           where Prop.Name.ToLower() == PropertyName.ToLower()
                          select true
                ).FirstOrDefault();
            }
            finally
            {
                qdProps.DisposeChildInstances();
                QueryDef.DisposeChildInstances();
            }
        }

        /// <summary>
        /// Gets the value of a specified property from the QueryDef
        /// </summary>
        /// <typeparam name="T">Anticipated return type</typeparam>
        /// <param name="QueryDef">QueryDef being analyzed for the property</param>
        /// <param name="PropertyName">Name of the property we're looking for</param>
        /// <param name="dipsoseQueryDefChildren">flag to dispose child objects of the given QueryDef - will be
        /// true in almost all cases except when multiple gets and sets need to happen, in which case the
        /// caller will dispose child objects when finished</param>
        /// <returns>Value of the property if found, else NULL</returns>
        private static T GetProperty<T>( QueryDef QueryDef, string PropertyName, bool dipsoseQueryDefChildren = true )
        {
            NetOffice.DAOApi.Properties qdProps = QueryDef.Properties;
            
            try
            {
                Object val =
                (
                        from Property Prop in qdProps.Cast<Property>()
                           where Prop.Name.ToLower() == PropertyName.ToLower()
                          select (Object)Prop.Value
                ).FirstOrDefault();

                // A missing property leaves val null, and unboxing that to a value-type T throws.
                // A stored value of another boxed type, such as Int16 read as int, throws
                // InvalidCastException.
                return (T)val;
            }
            finally
            {
                if (dipsoseQueryDefChildren == true)
                {
                    qdProps.DisposeChildInstances();
                    QueryDef.DisposeChildInstances();
                }
            }
        }

        /// <summary>
        /// Sets the value of a specified property on the QueryDef
        /// </summary>
        /// <param name="QueryDef">QueryDef being analyzed for the property</param>
        /// <param name="PropertyName">Name of the property we're looking for</param>
        /// <param name="PropertyValue">Value to be set to the property</param>
        /// <param name="dipsoseQueryDefChildren">flag to dispose child objects of the given QueryDef - will be
        /// true in almost all cases except when multiple gets and sets need to happen, in which case the
        /// caller will dispose child objects when finished</param>
        internal static void SetProperty( QueryDef QueryDef, string PropertyName, Object PropertyValue, bool dipsoseQueryDefChildren = true )
        {
            NetOffice.DAOApi.Properties qdProps = QueryDef.Properties;

            try
            {
                Property matchingProp = (from Property prop1 in qdProps.Cast<Property>()
                                          where prop1.Name.ToLower() == PropertyName.ToLower()
                                          select prop1).FirstOrDefault();

                // Null or whitespace-only strings count as no value: an existing property is
                // deleted, and a missing one stays absent.
                bool propNullStr = (PropertyValue == null || (PropertyValue.GetType() == typeof(String) && String.IsNullOrWhiteSpace(PropertyValue as String)));

                if ((matchingProp != null) && propNullStr)
                {
                    // Delete prop - wants a null for the set value
                    qdProps.Delete(PropertyName);
                    return;
                }

                if ((matchingProp == null) && !propNullStr)
                {
                    // Add prop
                    Int16 TypeHint = -1;
                    // Types outside this list keep a TypeHint of -1 when passed to CreateProperty.
                    Type ValType = PropertyValue.GetType();
                    if (ValType == typeof(System.String))
                        TypeHint = (Int16)DataTypeEnum.dbText;
                    else if (ValType == typeof(bool))
                        TypeHint = (short)DataTypeEnum.dbBoolean;
                    else if (ValType == typeof(double))
                        TypeHint = (short)DataTypeEnum.dbDouble;
                    else if (ValType == typeof(short) || ValType == typeof(int))
                        TypeHint = (short)DataTypeEnum.dbInteger;
                    else if (ValType == typeof(DateTime))
                        TypeHint = (Int16)DataTypeEnum.dbDate;

                    matchingProp = QueryDef.CreateProperty(PropertyName, TypeHint, PropertyValue);

                    // In DAO a created property is only kept once it is appended to the
                    // collection.
                    qdProps.Append(matchingProp);

                    return;
                }

                if (!propNullStr)
                {
                    // An existing property keeps its type; only its value is replaced.
                    matchingProp.Value = PropertyValue;
                }
            }
            finally
            {
                // This also runs on the delete and add returns above.
                if (dipsoseQueryDefChildren == true)
                {
                    QueryDef.DisposeChildInstances();
                }
            }
        }

        /// <summary>
        /// Password storage and the Base64 helpers share this encoding, so changing it garbles
        /// values already stored.
        /// </summary>
        private static System.Text.Encoding _Encoding = System.Text.Encoding.UTF8;

        internal static System.Text.Encoding Encoding
        {
            get { return _Encoding; }
        }

        /// <summary>
        /// Base64 of the encoded bytes; Decrypt reverses it.
        /// </summary>
        internal static string Encrypt(string Text)
        {
            return Convert.ToBase64String( HelperMethods.Encoding.GetBytes(Text) );
        }

        internal static string Decrypt(string Text)
        {
            return HelperMethods.Encoding.GetString(Convert.FromBase64String(Text));
        }

        /// <summary>
        /// Creates a patch structure and converts it to text.
        /// </summary>
        /// <param name="OriginalText">Original text</param>
        /// <param name="NewText">Revised text</param>
        /// <returns>Text representing a patch from the Original to the Revised text.</returns>
        internal static string GetPatch( string OriginalText, string NewText )
        {
            // Without original text no patch is made and an empty string is returned. The patch
            // text is Base64-wrapped, so PatchText must unwrap it with Decrypt.
            if (String.IsNullOrEmpty(OriginalText))
                return String.Empty;

            diff_match_patch dmp = new diff_match_patch();

            List<Patch> lp = dmp.patch_make( OriginalText, NewText );

            return Encrypt(dmp.patch_toText(lp));


        }

        /// <summary>
        /// Takes the Patch text and applies it to the Original text to create the patched result.
        /// </summary>
        /// <param name="Text">Text being patched.</param>
        /// <param name="Patch">String representation of the patch structure.</param>
        /// <returns>Patched text.</returns>
        internal static string PatchText(string Text, string Patch)
        {
            diff_match_patch dmp = new diff_match_patch();
            
            // A null patch leaves the text untouched.
            if( Patch == null )
                return Text;

            // Patching is all or nothing. An empty result list, any failed hunk, or any exception,
            // including bad Base64, returns Text unchanged. An empty patch string gives no hunks
            // and also returns Text.
            try
            {
                List<Patch> patches = dmp.patch_fromText(Decrypt(Patch));

                Object[] resultList = dmp.patch_apply(patches, Text);

                bool[] PatchResults = (bool[])resultList[1];

                if (PatchResults.Length == 0)
                {
                    // Patching failed - return the original text
                    return Text;
                }

                foreach (bool PatchResult in PatchResults)
                {
                    if (PatchResult == false)
                    {
                        return Text;
                    }
                }

                return (string)resultList[0];
            }
            catch
            {
                // There was a problem with the patching of the SQL: return the Text parameter unpatched
                return Text;    
            }
        }
        internal static string RemoveComments(string SQL)
        {
            // Runs the SQL through the comment-remover grammar; parse() returns the text with
            // comments dropped.
            ANTLRStringStream antlrStream = new ANTLRStringStream(SQL);

            SqlCommentRemoverLexer lexer = new SqlCommentRemoverLexer(antlrStream);

            CommonTokenStream tokenStream = new CommonTokenStream(lexer);

            SqlCommentRemoverParser sqlCommentRemover = new SqlCommentRemoverParser(tokenStream);

            return sqlCommentRemover.parse();
        }

        internal enum TwipsToPixelsDirection : int
        {
            Horizontal = 0,
            Vertical = 1
        }
        /// <summary>
        /// Uses 1440 twips per inch, and the result truncates toward zero. Example: 100 twips at 96
        /// DPI is about 6.67, giving 6 px.
        /// </summary>
        internal static int ConvertTwipsToPixels(this System.Drawing.Graphics Source, int Twips, TwipsToPixelsDirection Direction )
        {
            double DPI = ( Direction == TwipsToPixelsDirection.Horizontal ) ? Source.DpiX : Source.DpiY;

            return (int)(Twips * (double)(1.0f / 1440) * DPI);
        }

        /// <summary>
        /// Example: 10 px at 96 DPI gives 150 twips; fractions truncate toward zero.
        /// </summary>
        internal static int ConvertPixelsToTwips(this System.Drawing.Graphics Source, int Pixels, TwipsToPixelsDirection Direction)
        {
            double DPI = (Direction == TwipsToPixelsDirection.Horizontal) ? Source.DpiX : Source.DpiY;

            return (int)(Pixels/((double)(1.0f / 1440) * DPI));
        }

        public static string UpdateURL
        {
            get
            {
                // An 8-byte IntPtr means a 64-bit process, which selects the 64-bit resource.
                if (IntPtr.Size == 8)
                    return Properties.Resources.UpdateURL64;
                else
                    return Properties.Resources.UpdateURL32;
            }
        }

        public static bool StringsEqualNoWhitespace( string String1, string String2)
        {
            // Two blank inputs count as equal, and exactly one blank input never matches.
            if (String.IsNullOrWhiteSpace(String1) && String.IsNullOrWhiteSpace(String2))
                return true;

            else if (String.IsNullOrWhiteSpace(String1) && !String.IsNullOrWhiteSpace(String2))
                return false;

            else if (!String.IsNullOrWhiteSpace(String1) && String.IsNullOrWhiteSpace(String2))
                return false;

            // Comments are removed first, while line breaks still end line comments. Stripping
            // whitespace first would run a comment into the SQL after it.
            string tstNoComments1 = HelperMethods.RemoveComments(String1);
            string tstNoComments2 = HelperMethods.RemoveComments(String2);
            // Case and all whitespace are ignored, including inside string literals. "SELECT a --
            // x", a newline, then "FROM t" and "select a from t" both become SELECTAFROMT.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"(\s|\r|\n)");
            tstNoComments1 = regex.Replace(tstNoComments1, "");
            tstNoComments2 = regex.Replace(tstNoComments2, "");

            tstNoComments1 = tstNoComments1.ToUpper();
            tstNoComments2 = tstNoComments2.ToUpper();

            // Compare the SQL
            return (tstNoComments1 == tstNoComments2);

        }
    }
}
