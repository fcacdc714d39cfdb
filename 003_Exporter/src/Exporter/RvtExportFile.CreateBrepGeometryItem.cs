/*
 * Holds the geometry nodes built for one content and element, and releases every node in
 * Geometries when the item is disposed.
 */
using System;
using RebroLinkBimRvCore;

namespace RebroLinkBimRv
{
	public partial class RvtExportFile
	{
		public partial class CreateBrepGeometryItem : IDisposable
		{
			public CreateBrepGeometryItem(int contentID, int elementID) : base(contentID, elementID)
			{
				Geometries = new BimRvBmGNodes();
			}

			// 図形のノードを解放する
			public void Dispose()
			{
				foreach (BimRvBmGNode gNode in Geometries)
				{
					gNode.Dispose();
				}
			}
		}
	}
}
