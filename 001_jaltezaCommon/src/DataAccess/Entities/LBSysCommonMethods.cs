/*
 * Internal entity mapped to the LBSysCommonMethods table through Table, Key and Column attributes.
 * Its key is composite: Token, Property, Method and Index together identify one row.
 */
using jalteza.Common.DataAccess.Attributes;
using jalteza.Common.DataAccess.Interfaces;
using System;

namespace jalteza.Common.DataAccess.Entities
{
    [Table("LBSysCommonMethods")]
    internal class LBSysCommonMethods : IEntity
    {
        [Key]
        [Column("Token")]
        public string Token { get; set; }

        [Key]
        [Column("Property")]
        public string Property { get; set; }

        [Key]
        [Column("Method")]
        public string Method { get; set; }

        /// <summary>
        /// Index is the only numeric part of the four-part key, so rows that share Token, Property
        /// and Method differ by this number.
        /// </summary>
        [Key]
        [Column("Index")]
        public int Index { get; set; }

        [Column("TypeName")]
        public string TypeName { get; set; }

        [Column("MethodName")]
        public string MethodName { get; set; }

        [Column("CD")]
        public DateTime CD { get; set; }

        [Column("AssemblyName")]
        public string AssemblyName { get; set; }

        [Column("MethodType")]
        public string MethodType { get; set; }

        /// <summary>
        /// Die Plattform der Routine (z.B. NET), nach der gefiltert wird.
        /// </summary>
        [Column("Plattform")]
        public string Plattform { get; set; }
    }
}
