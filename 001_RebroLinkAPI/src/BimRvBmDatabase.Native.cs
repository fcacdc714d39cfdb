/*
 * Wraps a native database pointer held in databasePtr. LoadFile replaces that pointer with one
 * read from a file, and SaveFile writes it back out. Every element created here goes through
 * AddElement, which creates a native element of a named class, sets name/value pairs on it,
 * appends geometry nodes and reports the new handle. Each native call uses the current pointer, so
 * a database must be loaded before the other methods act on it. Methods end with
 * GC.KeepAlive(this) so the wrapper is not collected while a native call still uses its pointer.
 */
using System;
using System.Runtime.InteropServices;

using RebroLinkForRevit.Geometries;

namespace RebroLinkBimRvCore
{
    public abstract partial class BimRvBmDatabase
    {
        /// <summary>
        /// The pointer stays owned by this object, and it becomes null once ReleaseManagedObjects
        /// frees it.
        /// </summary>
        public unsafe OdBmDatabase* ToOdBmDatabase()
        {
            return this.databasePtr;
        }

        /// <summary>
        /// ファイルを読み込みます。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoadFile(string fileName)
        {
            ExportLogger.WriteLine("BimRvBmDatabase::LoadFile [" + fileName + "]");
            // Any earlier database is freed first so its pointer is not simply overwritten; a
            // second LoadFile therefore discards the first database.
            this.ReleaseManagedObjects();
            this.databasePtr = Module1.readFile(this.services, fileName);
            // Success is judged by IsValidDatabase on the newly stored pointer, not by a status
            // returned from readFile.
            bool isValid = this.IsValidDatabase;
            GC.KeepAlive(this);
            return isValid;
        }

        /// <summary>
        /// ファイルに保存します。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool SaveFile(string fileName)
        {
            ExportLogger.WriteLine("BimRvBmDatabase::SaveFile [" + fileName + "]");
            bool isOk = BimRvBmUtils.IsOk(Module1.writeFile(this.databasePtr, fileName));
            GC.KeepAlive(this);
            return isOk;
        }

        /// <summary>
        /// 要素 ID のオブジェクト ID を取得します（要素がなければ null）。
        /// </summary>
        public unsafe BimRvBmObjectId GetObjectId(ulong elementId)
        {
            OdBmObjectId* objectId = Module1.getObjectId(this.databasePtr, elementId);
            GC.KeepAlive(this);
            // A null native id means no element has that id, so null is returned instead of an
            // empty wrapper.
            return objectId == null ? null : new BimRvBmObjectId(objectId);
        }

        // データベースを解放します。
        protected unsafe virtual void ReleaseManagedObjects()
        {
            OdBmDatabase* database = this.databasePtr;
            if (database != null)
            {
                // release runs before delete, and the field is nulled afterward so a repeated call
                // finds null and does nothing.
                Module1.release(database);
                Module1.delete(database, (ulong)sizeof(OdBmDatabase));
                this.databasePtr = null;
            }
        }

        /// <summary>
        /// ダイレクトシェイプを作成します。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateDirectShapeElement(BimRvBmGNodes gNodes, int categoryId, ref ulong elementId)
        {
            ExportLogger.WriteLine("BimRvBmDatabase::CreateDirectShapeElement");
            ExportLogger.EnterSection();
            // The category travels as a string pair, so categoryId 5 becomes the pair "Category",
            // "5".
            bool isOk = this.AddElement("DirectShape", gNodes, ref elementId, "Category", categoryId.ToString());
            ExportLogger.LeaveSection();
            GC.KeepAlive(this);
            return isOk;
        }

        /// <summary>
        /// ポリゴンメッシュからダイレクトシェイプを作成します。
        /// 各メッシュを三角形に分け直し（開口も）、エッジの表示を決めてから、ポリメッシュにします。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CreateDirectShapeElementForCompatibleRebroLinkFile(RevitPolygonMesh revitPolygonMesh, ref ulong elementId)
        {
            ExportLogger.WriteLine("BimRvBmDatabase::CreateDirectShapeElementForCompatibleRebroLinkFile");
            ExportLogger.EnterSection();
            BimRvBmGNodes gNodes = new BimRvBmGNodes();
            foreach (RevitPolygonMesh.Mesh revitMesh in revitPolygonMesh.Meshes)
            {
                // Each mesh is revised first and then converted; a null result is skipped, so the
                // shape can hold fewer nodes than there are meshes.
                BimRvBmGPolyMesh polyMesh = BimRvBmGUtils.CreatePolyMeshUseFacedTopology8(this.CreateDirectShapeElementForCompatibleRebroLinkFile_CreateRevisedRevitMesh(revitMesh));
                if (polyMesh != null)
                {
                    gNodes.Add(polyMesh);
                }
            }
            bool isOk = this.CreateDirectShapeElement(gNodes, (int)RevitEnum.BuiltInCategory.INVALID, ref elementId);
            // The nodes are disposed only after the element exists, because AddElement reads their
            // native pointers; they are disposed whether creation succeeded or not.
            foreach (BimRvBmGNode gNode in gNodes)
            {
                gNode.Dispose();
            }
            ExportLogger.LeaveSection();
            GC.KeepAlive(this);
            return isOk;
        }

        // 要素を追加します（値は名前と値の組）。失敗時は elementId が 0 のまま
        [return: MarshalAs(UnmanagedType.U1)]
        internal unsafe bool AddElement(string className, BimRvBmGNodes gNodes, ref ulong elementId, params string[] values)
        {
            // Reset first so that every failure path leaves 0 in elementId.
            elementId = 0;
            OdBmElement* elementPtr = null;
            OdResult result = Module1.addElement(this.databasePtr, className, &elementPtr);
            // values are read in pairs, so ("Category", "5") becomes one setValue call, and values
            // must hold an even count; the loop stops at the first failing status.
            for (int i = 0; result == OdResult.eOk && i < values.Length; i += 2)
            {
                result = Module1.setValue(elementPtr, values[i], values[i + 1]);
            }
            if (gNodes != null)
            {
                foreach (BimRvBmGNode gNode in gNodes)
                {
                    // After the first failure, the remaining nodes are skipped, but the loop still
                    // walks the list.
                    if (result == OdResult.eOk)
                    {
                        result = Module1.appendGeometry(elementPtr, gNode.ToOdBmGNode());
                    }
                }
            }
            if (result == OdResult.eOk)
            {
                elementId = Module1.getHandle(elementPtr);
            }
            if (elementPtr != null)
            {
                // Wrapping the pointer and disposing it at once frees the native element object on
                // success and failure alike; afterward the element is known only by its handle.
                new BimRvBmElement(elementPtr).Dispose();
            }
            GC.KeepAlive(this);
            return BimRvBmUtils.IsOk(result);
        }
    }
}
