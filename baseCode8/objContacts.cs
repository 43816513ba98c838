/*
 * Declares the contact table design for objTbl; contacts have no parent, so the parent-key
 * argument is empty, and a blank Contacts_ID gets the next number on save.
 */
namespace baseCode8
{
    internal class objContacts : objTbl
    {
        /// <summary>
        /// Is_Our_Company is the only field with an empty visible flag, so it is off the form by
        /// default; no field is required, and State_Name takes the state list through cbo-st.
        /// </summary>
        internal objContacts() : base("Contacts", "Contact", "Contacts_ID", "",
            "Contacts_ID,T,txt,Contact ID,x,General,",
            "First_Name,T,txt,First Name,x,General,",
            "Last_Name,T,txt,Last Name,x,General,",
            "Company_Name,T,txt,Company,x,General,",
            "Contact_Type,T,cbo-as,Contact Type,x,General,",
            "Address,T,txt,Address,x,Address,",
            "City_Name,T,txt,City,x,Address,",
            "State_Name,T,cbo-st,State,x,Address,",
            "Zip_Code,T,txt,Zip Code,x,Address,",
            "Country,T,txt,Country,x,Address,",
            "Phone_1,T,txt,Phone,x,Phone,",
            "Phone_Type,T,cbo-as,Phone Type,x,Phone,",
            "Main_Email_Address,T,txt,E-mail,x,Phone,",
            "Is_Our_Company,T,chk,Our Company,,General,")
        {
        }
    }
}
