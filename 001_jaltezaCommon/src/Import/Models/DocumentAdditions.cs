/*
 * List of document additions that keeps addition ids unique: each item that is added, inserted or
 * assigned is checked against the items already held, and a clash throws DuplicateKeyException.
 * Only Add, Insert and the indexer setter check; removal, Clear and lookups pass straight to the
 * inner list. A null item skips the check and is stored as it is.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;

namespace jalteza.Common.Import.Models
{
    public class DocumentAdditions<TDocumentAddition> : IList<TDocumentAddition> where TDocumentAddition : DocumentAddition
    {
        private readonly List<TDocumentAddition> _innerList;

        public DocumentAdditions()
        {
            _innerList = new List<TDocumentAddition>();
        }

        public void Add(TDocumentAddition item)
        {
            if (item != null)
            {
                CheckAdditionIdNotExists(_innerList, item.AdditionId);
            }

            _innerList.Add(item);
        }

        public void Insert(int index, TDocumentAddition item)
        {
            if (item != null)
            {
                CheckAdditionIdNotExists(_innerList, item.AdditionId);
            }

            _innerList.Insert(index, item);
        }

        public TDocumentAddition this[int index]
        {
            get { return _innerList[index]; }
            set
            {
                // The slot being replaced is left out of the check, so writing back an item with
                // its own id works. Example: ids [1, 2]; setting index 1 to id 2 passes, setting
                // index 0 to id 2 throws.
                CheckAdditionIdNotExists(_innerList.Where((t, i) => i != index), value.AdditionId);
                _innerList[index] = value;
            }
        }

        private static void CheckAdditionIdNotExists(IEnumerable<TDocumentAddition> additions, int additionId)
        {
            if (additions == null)
            {
                return;
            }

            // Nulls are filtered first so a null entry never breaks the scan; each check walks the
            // whole list.
            if (additions.Where(i => i != null).Any(i => i.AdditionId == additionId))
            {
                throw new DuplicateKeyException(additionId);
            }
        }

        public IEnumerator<TDocumentAddition> GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _innerList.GetEnumerator();
        }

        public void Clear()
        {
            _innerList.Clear();
        }

        public bool Contains(TDocumentAddition item)
        {
            return _innerList.Contains(item);
        }

        public void CopyTo(TDocumentAddition[] array, int arrayIndex)
        {
            _innerList.CopyTo(array, arrayIndex);
        }

        public bool Remove(TDocumentAddition item)
        {
            return _innerList.Remove(item);
        }

        public int Count => _innerList.Count;

        public bool IsReadOnly => false;

        public int IndexOf(TDocumentAddition item)
        {
            return _innerList.IndexOf(item);
        }

        public void RemoveAt(int index)
        {
            _innerList.RemoveAt(index);
        }
    }
}
