/*
 * Declares the inventory design: no parent key, Inventory_ID numbered on save, Inventory_Name
 * required, and the owner kept as a visible Contacts_ID beside the hidden Contacts_KeyID.
 */
namespace baseCode8
{
    internal class objInventory : objTbl
    {
        internal objInventory() : base("Inventory", "Inventory", "Inventory_ID", "",
            "Inventory_ID,T,txt,Inventory ID,x,General,",
            "Inventory_Name,T,txt,Name,x,General,x",
            "Description,T,memo,Description,x,General,",
            "Contacts_ID,T,txt,Owner ID,x,Owner,",
            "Contacts_KeyID,T,key,Owner,,Owner,",
            "Current_Status,T,cbo-as,Status,x,Location,",
            "Location_Name,T,cbo-as,Location,x,Location,",
            "Location_Group,T,cbo-as,Location Group,x,Location,")
        {
        }
    }
}
