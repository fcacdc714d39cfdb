/*
 * Collects geometry node wrappers in insertion order and exposes them to foreach through the
 * list's enumerator.
 */
namespace RebroLinkBimRvCore
{
    using RebroLinkForRevit.Documents;
    using RebroLinkForRevit.Elements;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class BimRvBmGNodes : IEnumerable
    {
        private List<BimRvBmGNode> gNodes;

        public BimRvBmGNodes()
        {
            this.gNodes = new List<BimRvBmGNode>();
        }

        /// <summary>
        /// Returns the list's own enumerator, so adding a node during enumeration makes the next
        /// MoveNext throw.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            IEnumerator enumerator = this.gNodes.GetEnumerator();
            GC.KeepAlive(this);
            return enumerator;
        }

        public void Add(BimRvBmGNode gNode)
        {
            this.gNodes.Add(gNode);
            GC.KeepAlive(this);
        }
    }
}
