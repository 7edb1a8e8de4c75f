/*
 * Maps each ConsequenceType to a prediction template and a result template loaded once at
 * Initialize. Consequence objects pair a type with format arguments and fill those templates.
 * GetData reads ConsequenceTypeData.Lookup, so Initialize must run before Consequence.Create, or
 * TypeData is null. The constructor decides which templates a type has: the conspiracy type has
 * only prediction text, its _Success and _Failure variants have only result text, and other
 * non-sentinel types have both.
 */
using System.Linq;

public static class ConsequenceTypeExtensionMethods {
    public static ConsequenceTypeData GetData( this ConsequenceType Type ) {
        return ConsequenceTypeData.Lookup[(int)Type];
    }
}
/// <summary>
/// Wraps a plain array indexed by the enum cast to int. Its size comes from the value passed in,
/// and keys outside that range throw from the array access.
/// </summary>
public class ZenmevelEnumIndexedArray_ConsequenceType<T> {
    private readonly T[] internalArray;
    public ZenmevelEnumIndexedArray_ConsequenceType( ConsequenceType Length ) {
        internalArray = new T[( int )Length];
    }

    public T this[ConsequenceType key] {
        get { return internalArray[( int )key]; }
        set { internalArray[( int )key] = value; }
    }
}
public class ConsequenceTypeData {
    public readonly ConsequenceType Type;
    /// <summary>
    /// Both default to empty, so a type without a given template formats to an empty string rather
    /// than failing on null.
    /// </summary>
    public readonly string PredictionString = string.Empty, ResultString = string.Empty;

    public ConsequenceTypeData( ConsequenceType Type ) {
        this.Type = Type;

        bool isValid = true, isValidForPredictionText= true, isValidForResultReport = true;

        switch ( this.Type ) {
            //special types
            case ConsequenceType.None:
            case ConsequenceType.Length:
                isValid = false;
                break;
            //actual valid types follow
            case ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy:
                isValidForResultReport = false;
                break;
            case ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy_Success:
            case ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy_Failure:
                isValidForPredictionText = false;
                break;
            default:
                break;
        }

        // Keys are built from the enum name, for example
        // "Consequence_Result_PlantFalseEvidenceOfInternationalConspiracy_Success".
        if ( isValid ) {
            if ( isValidForPredictionText )
                PredictionString = Language.Current.GetValueOnce( "Consequence_Prediction_" + Type );
            if ( isValidForResultReport )
                ResultString = Language.Current.GetValueOnce( "Consequence_Result_" + Type );
        }
    }

    public static readonly ConsequenceTypeData[] Lookup = new ConsequenceTypeData[ (int)ConsequenceType.Length ];
    private static bool HasInitialized = false;
    public static void Initialize() {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        for ( ConsequenceType loopType = ConsequenceType.None; loopType < ConsequenceType.Length; loopType++ ) {
            var newItem = Lookup[(int)loopType] = new ConsequenceTypeData( loopType );
        }
    }
}

public class Consequence {
    public ConsequenceTypeData TypeData;
    public string[] FormatParameters;

    #region private constructor
    private Consequence( ConsequenceType Type ) : base() {
        this.TypeData = Type.GetData();
    }
    #endregion

    #region Create
    public static Consequence Create( ConsequenceType Type, string[] FormatParameters ) {
        // The parameter array is stored as given and used later by both string methods.
        Consequence result = new Consequence( Type ) { FormatParameters = FormatParameters };
        return result;
    }
    #endregion

    public string GetPredictionString() {
        try {
            // The cast passes the string array itself as the format arguments, so element i fills
            // placeholder {i}. A bad template or too few parameters makes string.Format throw; the
            // catch then returns the raw template followed by each parameter.
            return string.Format( TypeData.PredictionString, (object[])FormatParameters );
        } catch {
            string error = "ERROR PREDICT: " + TypeData.PredictionString + " -- PARAMS: ";
            for ( int i = 0; i < FormatParameters.Length; i++ ) {
                error += FormatParameters[i] + " -- ";
            }
            return error;
        }
    }

    public string GetResultString() {
        try {
            // Fails the same way as the prediction method, with an "ERROR RESULT" prefix.
            return string.Format( TypeData.ResultString, (object[])FormatParameters );
        } catch {
            string error = "ERROR RESULT: " + TypeData.ResultString + " -- PARAMS: ";
            for ( int i = 0; i < FormatParameters.Length; i++ ) {
                error += FormatParameters[i] + " -- ";
            }
            return error;
        }
    }
}
