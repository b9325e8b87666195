/*
 * Declares the Trackdechets value sets as plain enums whose member names spell the values. Members
 * are numbered from zero in declaration order, so BsdType.BSDA is 3. Json.NET writes these numbers
 * unless a string enum converter is applied, and reordering members changes them.
 */
namespace GartaVia.Trackdechets
{
    public enum MembershipRequestStatus
    {
        PENDING,
        ACCEPTED,
        REFUSED
    }
    public enum UserRole
    {
        MEMBER,
        ADMIN
    }
    public enum CompanyType
    {
        PRODUCER,
        COLLECTOR,
        WASTEPROCESSOR,
        TRANSPORTER,
        WASTE_VEHICLES,
        WASTE_CENTER,
        TRADER,
        BROKER,
        ECO_ORGANISME
    }

    public enum CompanyVerificationStatus
    {
        VERIFIED,
        TO_BE_VERIFIED,
        LETTER_SENT
    }
    public enum BsdType
    {
        BSDD,
        BSDASRI,
        BSVHU,
        BSDA,
        BSFF
    }
    public enum WasteAcceptationStatus
    {
        ACCEPTED,
        REFUSED,
        PARTIALLY_REFUSED
    }

    public enum Consistence
    {
        SOLID,
        LIQUID,
        GASEOUS,
        DOUGHY
    }

    public enum Packagings
    {
        FUT,
        GRV,
        CITERNE,
        BENNE,
        AUTRE
    }

    public enum EmitterType
    {
        PRODUCER,
        OTHER,
        APPENDIX1,
        APPENDIX2
    }

    public enum TransportMode
    {
        ROAD,
        RAIL,
        AIR,
        RIVER,
        SEA
    }

    public enum QuantityType
    {
        REAL,
        ESTIMATED
    }
    public enum GerepType
    {
        Producteur,
        Traiteur
    }
    /// <summary>
    /// WasteType and OperationMode are types separate from the RNDTS eQualification enum, even
    /// where member names coincide.
    /// </summary>
    public enum WasteType
    {
        INERTE,
        NOT_DANGEROUS,
        DANGEROUS
    }
    public enum OperationMode
    {
        REUTILISATION,
        RECYCLAGE,
        VALORISATION_ENERGETIQUE,
        ELIMINATION
    }
}
