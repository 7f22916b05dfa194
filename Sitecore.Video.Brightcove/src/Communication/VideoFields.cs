/*
 * Names the properties of a Brightcove video, one member per field: identifiers, names and
 * descriptions, creation, publish, modification and schedule dates, link, tag and image fields,
 * length, economics and state, play counts, cue points and custom fields, renditions,
 * geo-filtering and country settings, account and full-length values.
 */
namespace Sitecore.Video.Brightcove.Communication
{
    public enum VideoFields
    {
        id,
        name,
        shortDescription,
        longDescription,
        creationDate,
        publishedDate,
        lastModifiedDate,
        startDate,
        endDate,
        linkURL,
        linkText,
        tags,
        videoStillURL,
        thumbnailURL,
        referenceid,
        length,
        economics,
        itemState,
        playsTotal,
        playsTrailingWeek,
        version,
        cuePoints,
        submissioninfo,
        customFuekds,
        releaseDate,
        FLVURL,
        IOSRenditions,
        renditions,
        geoFiltered,
        geoRestricted,
        geoFilterExclude,
        excludeListedCountries,
        geoFilteredCountries,
        allowedCountries,
        accountID,
        FLVFullLength,
        videoFullLength,
    }
}
