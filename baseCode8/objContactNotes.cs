/*
 * Declares the contact-note design: each note sits under a contact through the hidden
 * Contacts_KeyID, gets Notes_ID numbered on save, and requires Note_Text.
 */
namespace baseCode8
{
    internal class objContactNotes : objTbl
    {
        internal objContactNotes() : base("Contact_Notes", "Contact Note", "Notes_ID", "Contacts_KeyID",
            "Notes_ID,T,txt,Note ID,x,Note,",
            "Contacts_KeyID,T,key,Contact,,Note,",
            "Note_Date,D,txt,Date,x,Note,",
            "Communication_Type,T,cbo-as,Communication Type,x,Note,",
            "Note_Text,T,memo,Note,x,Note,x")
        {
        }
    }
}
