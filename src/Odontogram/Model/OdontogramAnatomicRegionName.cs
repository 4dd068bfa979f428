namespace VelnoLin.Fundamentals.UI.Controls.Odontogram.Model
{
    using System;

    /// <summary>
    /// Enum which used to define Tooth areas.
    /// </summary>
    public enum OdontogramAnatomicRegionName
    {
        /// <summary>
        /// The tooth11.
        /// </summary>
        Tooth11 = 11,

        /// <summary>
        /// The tooth12.
        /// </summary>
        Tooth12 = 12,

        /// <summary>
        /// The tooth13.
        /// </summary>
        Tooth13 = 13,

        /// <summary>
        /// The tooth14.
        /// </summary>
        Tooth14 = 14,

        /// <summary>
        /// The tooth15.
        /// </summary>
        Tooth15 = 15,

        /// <summary>
        /// The tooth16.
        /// </summary>
        Tooth16 = 16,

        /// <summary>
        /// The tooth17.
        /// </summary>
        Tooth17 = 17,

        /// <summary>
        /// The tooth18.
        /// </summary>
        Tooth18 = 18,

        /// <summary>
        /// The tooth21.
        /// </summary>
        Tooth21 = 21,

        /// <summary>
        /// The tooth22.
        /// </summary>
        Tooth22 = 22,

        /// <summary>
        /// The tooth23.
        /// </summary>
        Tooth23 = 23,

        /// <summary>
        /// The tooth24.
        /// </summary>
        Tooth24 = 24,

        /// <summary>
        /// The tooth25.
        /// </summary>
        Tooth25 = 25,

        /// <summary>
        /// The tooth26.
        /// </summary>
        Tooth26 = 26,

        /// <summary>
        /// The tooth27.
        /// </summary>
        Tooth27 = 27,

        /// <summary>
        /// The tooth28.
        /// </summary>
        Tooth28 = 28,

        /// <summary>
        /// The tooth31.
        /// </summary>
        Tooth31 = 31,

        /// <summary>
        /// The tooth32.
        /// </summary>
        Tooth32 = 32,

        /// <summary>
        /// The tooth33.
        /// </summary>
        Tooth33 = 33,

        /// <summary>
        /// The tooth34.
        /// </summary>
        Tooth34 = 34,

        /// <summary>
        /// The tooth35.
        /// </summary>
        Tooth35 = 35,

        /// <summary>
        /// The tooth36.
        /// </summary>
        Tooth36 = 36,

        /// <summary>
        /// The tooth37.
        /// </summary>
        Tooth37 = 37,

        /// <summary>
        /// The tooth38.
        /// </summary>
        Tooth38 = 38,

        /// <summary>
        /// The tooth41.
        /// </summary>
        Tooth41 = 41,

        /// <summary>
        /// The tooth42.
        /// </summary>
        Tooth42 = 42,

        /// <summary>
        /// The tooth43.
        /// </summary>
        Tooth43 = 43,

        /// <summary>
        /// The tooth44.
        /// </summary>
        Tooth44 = 44,

        /// <summary>
        /// The tooth45.
        /// </summary>
        Tooth45 = 45,

        /// <summary>
        /// The tooth46.
        /// </summary>
        Tooth46 = 46,

        /// <summary>
        /// The tooth47.
        /// </summary>
        Tooth47 = 47,

        /// <summary>
        /// The tooth48.
        /// </summary>
        Tooth48 = 48,

        /// <summary>
        /// The tooth51.
        /// </summary>
        Tooth51 = 51,

        /// <summary>
        /// The tooth52.
        /// </summary>
        Tooth52 = 52,

        /// <summary>
        /// The tooth53.
        /// </summary>
        Tooth53 = 53,

        /// <summary>
        /// The tooth54.
        /// </summary>
        Tooth54 = 54,

        /// <summary>
        /// The tooth55.
        /// </summary>
        Tooth55 = 55,

        /// <summary>
        /// The tooth61.
        /// </summary>
        Tooth61 = 61,

        /// <summary>
        /// The tooth62.
        /// </summary>
        Tooth62 = 62,

        /// <summary>
        /// The tooth63.
        /// </summary>
        Tooth63 = 63,

        /// <summary>
        /// The tooth64.
        /// </summary>
        Tooth64 = 64,

        /// <summary>
        /// The tooth65.
        /// </summary>
        Tooth65 = 65,

        /// <summary>
        /// The tooth71.
        /// </summary>
        Tooth71 = 71,

        /// <summary>
        /// The tooth72.
        /// </summary>
        Tooth72 = 72,

        /// <summary>
        /// The tooth73.
        /// </summary>
        Tooth73 = 73,

        /// <summary>
        /// The tooth74.
        /// </summary>
        Tooth74 = 74,

        /// <summary>
        /// The tooth75.
        /// </summary>
        Tooth75 = 75,

        /// <summary>
        /// The tooth81.
        /// </summary>
        Tooth81 = 81,

        /// <summary>
        /// The tooth82.
        /// </summary>
        Tooth82 = 82,

        /// <summary>
        /// The tooth83.
        /// </summary>
        Tooth83 = 83,

        /// <summary>
        /// The tooth84.
        /// </summary>
        Tooth84 = 84,

        /// <summary>
        /// The tooth85.
        /// </summary>
        Tooth85 = 85,
    }
}
