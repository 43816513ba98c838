using System;
using System.Data;

namespace baseCode8
{
    /// <summary>
    /// Application settings, the licence flag and the owner contact.
    /// </summary>
    internal static class gApp
    {
        internal static string _tblContacts = "Contacts";

        /// <summary>There is no licence: the Enterprise features (server database) stay hidden.</summary>
        internal static bool LicenseIsEnterprise
        {
            // Always false, so those features are never offered.
            get { return false; }
        }

        internal static string AppWebAddress
        {
            // The stored setting wins; when it is missing or cannot be read, the default is used.
            get { return gBase.ReadSystemSetting("APP_WEB_ADDRESS", "https://www.example.com/"); }
        }

        internal static string AppEmailAddress
        {
            get { return gBase.ReadSystemSetting("APP_EMAIL_ADDRESS", "support@example.com"); }
        }

        internal static void CloseAppObject(string tableName)
        {
            gBase.CloseAppObject(tableName);
        }

        /// <summary>
        /// Saves a contact: updates the row of <paramref name="contactKeyID"/>, or for our company
        /// ("Yes") the existing our-company row, else adds a new one. Returns the row's KeyID and its
        /// Contacts_ID.
        /// </summary>
        internal static bool AddContactInfo(ref string contactKeyID, ref string contactRecID, string firstName, string lastName, string companyName, string address, string city, string state, string zip, string country, string contactType, string phone, string email, string isOurCompany)
        {
            bool found = false;
            objTbl obj = gBase.ReferenceToTableObject(ref found, _tblContacts);
            try
            {
                DataRow row = null;
                // Row lookup order: the given KeyID, then the active our-company row (only with no
                // KeyID and "Yes"), else a new blank row. A KeyID that finds no row also gets a
                // new row.
                if (contactKeyID.Length > 0)
                    row = obj.ReadDataRow(contactKeyID, "", "", false);
                else if (isOurCompany == "Yes")
                    row = gBase.ReadDataRow(_tblContacts, "", "", "Is_Our_Company = 'Yes' AND " + mData.FILTER_ACTIVE);
                if (row == null)
                {
                    string names = obj._fldNames, types = obj._fldTypes;
                    row = mData.CreateEmptyTable(ref names, ref types, _tblContacts, true).Rows[0];
                }
                row["First_Name"] = firstName;
                row["Last_Name"] = lastName;
                row["Company_Name"] = companyName;
                row["Address"] = address;
                row["City_Name"] = city;
                row["State_Name"] = state;
                row["Zip_Code"] = zip;
                row["Country"] = country;
                row["Contact_Type"] = contactType;
                row["Phone_1"] = phone;
                row["Main_Email_Address"] = email;
                row["Is_Our_Company"] = isOurCompany;
                // On a failed save both ref keys are left as passed in.
                if (obj.SaveDataRow(ref row, true, true, false) <= 0)
                    return false;
                // Read after the save so the caller gets the keys of the row SaveDataRow returned.
                contactKeyID = row[mData.FLD_KEYID].ToString();
                contactRecID = row["Contacts_ID"].ToString();
                return true;
            }
            catch (Exception ex)
            {
                gLogs.WriteToLog(ref ex, true);
                return false;
            }
            finally
            {
                // Runs on every path, so the next reference to Contacts builds a new table object.
                CloseAppObject(_tblContacts);
            }
        }
    }
}
