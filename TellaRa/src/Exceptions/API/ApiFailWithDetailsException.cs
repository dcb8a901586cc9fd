/*
 * Generic exception whose optional payload of type T is exposed read-only through DetailsData; the
 * parameterless constructor leaves it default.
 */
namespace TellaRa.Exceptions.API;

public class ApiFailWithDetailsException<T> : System.Exception
{
    public ApiFailWithDetailsException()
    {
    }

    public ApiFailWithDetailsException(T detailsData)
    {
        DetailsData = detailsData;
    }

    public T DetailsData { get; }
}
