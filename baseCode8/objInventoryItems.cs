/*
 * Declares the item design under an inventory through Inventory_KeyID; since that key maps to
 * Inventory_ID, CreateTableSql lets Inventory_ID be NULL, and the three N fields become REAL
 * columns.
 */
namespace baseCode8
{
    internal class objInventoryItems : objTbl
    {
        internal objInventoryItems() : base("Inventory_Items", "Inventory Item", "Item_ID", "Inventory_KeyID",
            "Item_ID,T,txt,Item ID,x,Item,",
            "Inventory_ID,T,txt,Inventory ID,x,Item,",
            "Inventory_KeyID,T,key,Inventory,,Item,",
            "Item_Name,T,txt,Item,x,Item,x",
            "Stock_Type,T,cbo-as,Stock Type,x,Stock,",
            "Unit_Type,T,cbo-as,Unit,x,Stock,",
            "Marker_No,N,txt,Marker No,x,Stock,",
            "Quantity,N,txt,Quantity,x,Stock,",
            "Unit_Cost,N,txt,Unit Cost,x,Stock,")
        {
        }
    }
}
