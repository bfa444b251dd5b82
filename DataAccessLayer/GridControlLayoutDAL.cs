/*
 * Keeps each login name's grid layouts under a grid key (CKEY), each with a numeric id, a name, a
 * description, a 'Y'/'N' default flag and the layout bytes. Every query is scoped to the current
 * login name and the key. Saving and UpdateDefaultLayoutConfig leave the saved or chosen layout as
 * the key's only 'Y'. Listing returns the layouts without their bytes, and GetLayoutConfigStream
 * then fetches the bytes of one id.
 */
using System.Data;
using Model;
using Model.User;

namespace DataAccessLayer
{
    /// <summary>
    /// The saved grid layouts of the user, by grid key.
    /// </summary>
    public class GridControlLayoutDAL : dalBase
    {
        public GridControlLayoutDAL(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Saves the layout under its id, or under the next id of the grid when it has none; a
        /// default layout takes the default from the others.
        /// </summary>
        public void AddUserLayoutConfig(GridControlLayoutSC vGridControlLayoutSC)
        {
            // The default clearing and the insert commit or fail together.
            InTransaction((connection, transaction) =>
            {
                // Clears every flag of the key, including the layout being resaved; the insert
                // then sets its own flag.
                if (vGridControlLayoutSC.ISDEFAULT)
                    Command(connection, transaction, "UPDATE GridControlLayout SET CDEFAULT = 'N' WHERE CUSERID = @p0 AND CKEY = @p1",
                        new object[] { CurModUser.LoginName, vGridControlLayoutSC.CKEY }).ExecuteNonQuery();
                // A SELECT with MAX and no GROUP BY yields one row even when the key has no
                // layouts. A positive id is used as given; otherwise the id is max+1, so ids 1, 2
                // and 5 give 6 and none gives 1. An existing id updates the name, description,
                // flag and bytes in place.
                return Command(connection, transaction, @"INSERT INTO GridControlLayout (CUSERID, CKEY, NLAYOUTID, CLAYOUTNAME, CLAYOUTDESCRIPTION, CDEFAULT, PLAYOUT)
                    SELECT @p0, @p1, CASE WHEN @p2 > 0 THEN @p2 ELSE COALESCE(MAX(NLAYOUTID), 0) + 1 END, @p3, @p4, @p5, @p6
                    FROM GridControlLayout WHERE CUSERID = @p0 AND CKEY = @p1
                    ON CONFLICT (CUSERID, CKEY, NLAYOUTID) DO UPDATE SET CLAYOUTNAME = EXCLUDED.CLAYOUTNAME,
                    CLAYOUTDESCRIPTION = EXCLUDED.CLAYOUTDESCRIPTION, CDEFAULT = EXCLUDED.CDEFAULT, PLAYOUT = EXCLUDED.PLAYOUT",
                    new object[] { CurModUser.LoginName, vGridControlLayoutSC.CKEY, vGridControlLayoutSC.NLAYOUTID, vGridControlLayoutSC.CLAYOUTNAME,
                        vGridControlLayoutSC.CLAYOUTDESCRIPTION, vGridControlLayoutSC.ISDEFAULT ? "Y" : "N", vGridControlLayoutSC.PLAYOUT }).ExecuteNonQuery();
            });
        }

        public void DeleteUserLayoutConfig(GridControlLayoutSC vGridControlLayoutSC)
        {
            // Deleting the default layout leaves the key with no default.
            ExecuteNonQuery("DELETE FROM GridControlLayout WHERE CUSERID = @p0 AND CKEY = @p1 AND NLAYOUTID = @p2",
                CurModUser.LoginName, vGridControlLayoutSC.CKEY, vGridControlLayoutSC.NLAYOUTID);
        }

        public void ClearAllDefaultLayoutConfig(string vKey)
        {
            // Afterwards LoadDefaultLayout returns no row for this key.
            ExecuteNonQuery("UPDATE GridControlLayout SET CDEFAULT = 'N' WHERE CUSERID = @p0 AND CKEY = @p1", CurModUser.LoginName, vKey);
        }

        public byte[] GetLayoutConfigStream(GridControlLayoutSC vGridControlLayoutSC)
        {
            object layout = ExecuteScalar("SELECT PLAYOUT FROM GridControlLayout WHERE CUSERID = @p0 AND CKEY = @p1 AND NLAYOUTID = @p2",
                CurModUser.LoginName, vGridControlLayoutSC.CKEY, vGridControlLayoutSC.NLAYOUTID);
            // Gives null unless the scalar is a byte array, so a missing row or a null PLAYOUT
            // both give null.
            return layout as byte[];
        }

        /// <summary>
        /// Makes the layout the one default of its grid.
        /// </summary>
        public void UpdateDefaultLayoutConfig(GridControlLayoutSC vGridControlLayoutSC)
        {
            // A single statement sets 'Y' on the given id and 'N' on every other layout of the
            // key; an id with no row leaves no default.
            ExecuteNonQuery("UPDATE GridControlLayout SET CDEFAULT = CASE WHEN NLAYOUTID = @p2 THEN 'Y' ELSE 'N' END WHERE CUSERID = @p0 AND CKEY = @p1",
                CurModUser.LoginName, vGridControlLayoutSC.CKEY, vGridControlLayoutSC.NLAYOUTID);
        }

        public DataTable LoadDefaultLayout(string vKey)
        {
            // Returns no row when the key has no default.
            return GetDataTable("GridControlLayout", @"SELECT NLAYOUTID, CLAYOUTNAME, PLAYOUT FROM GridControlLayout
                WHERE CUSERID = @p0 AND CKEY = @p1 AND CDEFAULT = 'Y'", CurModUser.LoginName, vKey);
        }

        public DataTable GetAllLayoutConfigDetails(string vKey)
        {
            // Ordered by id and without PLAYOUT.
            return GetDataTable("GridControlLayout", @"SELECT CDEFAULT, NLAYOUTID, CLAYOUTDESCRIPTION, CLAYOUTNAME FROM GridControlLayout
                WHERE CUSERID = @p0 AND CKEY = @p1 ORDER BY NLAYOUTID", CurModUser.LoginName, vKey);
        }
    }
}
