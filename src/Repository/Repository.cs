/*
 * Keeps all items of T as an XML list in a file named after the type. Repositories of the same
 * type on the same folder therefore share one file. Each call reads the whole file again, and Add
 * and Update rewrite all of it, so nothing is cached between calls. Numbering and lookup use the
 * reflected Id property, which must be a long.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Serialization;

using SubSonic.SqlGeneration.Schema;

namespace BluetoothProximity.Repository
{
    /// <summary>
    /// Stores all items of a type in one XML file in the given folder, keyed by their Id property.
    /// Members marked SubSonicIgnore are not stored.
    /// </summary>
    public class Repository<T> : IRepository<T> where T : class
    {
        #region Private members

        private string path;
        private XmlSerializer serializer;
        private PropertyInfo idProperty;

        #endregion Private members

        #region Constructors

        public Repository(string folder)
        {
            Directory.CreateDirectory(folder);

            this.path = Path.Combine(folder, typeof(T).Name + ".xml");
            this.idProperty = typeof(T).GetProperty("Id");

            var overrides = new XmlAttributeOverrides();

            foreach (PropertyInfo property in typeof(T).GetProperties().Where(x => x.IsDefined(typeof(SubSonicIgnoreAttribute), true)))
            {
                // Overrides are keyed by the declaring type, so an inherited marked property is
                // ignored where it is declared.
                overrides.Add(property.DeclaringType, property.Name, new XmlAttributes { XmlIgnore = true });
            }

            this.serializer = new XmlSerializer(typeof(List<T>), overrides);
        }

        #endregion Constructors

        #region IRepository Members

        public T Single(Expression<Func<T, bool>> expression)
        {
            // SingleOrDefault gives null when nothing matches and throws when more than one item
            // does.
            return this.Load().SingleOrDefault(expression.Compile());
        }

        public IEnumerable<T> Find(Expression<Func<T, bool>> expression)
        {
            return this.Load().Where(expression.Compile()).ToList();
        }

        /// <summary>
        /// Gives the item the next Id and stores it.
        /// </summary>
        public void Add(T item)
        {
            List<T> items = this.Load();

            // The new Id is one above the highest stored. An empty file gives DefaultIfEmpty's 0,
            // so the Id is 1; stored Ids 1 and 2 give 3. Any Id the item already had is
            // overwritten.
            this.idProperty.SetValue(item, items.Select(x => this.GetId(x)).DefaultIfEmpty().Max() + 1, null);
            items.Add(item);

            this.Save(items);
        }

        /// <summary>
        /// Replaces the stored item that has the same Id.
        /// </summary>
        public void Update(T item)
        {
            List<T> items = this.Load();

            // An Id that is not in the file gives index -1, so the indexer throws and the file is
            // left unchanged.
            int index = items.FindIndex(x => this.GetId(x) == this.GetId(item));
            items[index] = item;

            this.Save(items);
        }

        #endregion IRepository Members

        #region Private methods

        private long GetId(T item)
        {
            return (long)this.idProperty.GetValue(item, null);
        }

        private List<T> Load()
        {
            // A missing file counts as an empty store, so no file exists until the first Save.
            if (!File.Exists(this.path))
            {
                return new List<T>();
            }

            using (var stream = File.OpenRead(this.path))
            {
                return (List<T>)this.serializer.Deserialize(stream);
            }
        }

        private void Save(List<T> items)
        {
            // File.Create truncates any existing file before the full list is written.
            using (var stream = File.Create(this.path))
            {
                this.serializer.Serialize(stream, items);
            }
        }

        #endregion Private methods
    }
}
