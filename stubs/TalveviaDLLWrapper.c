/* Stand-in for TalveviaDLLWrapper.dll, the native InDesign converter, which can't be had here.
   It converts nothing: it copies the input file into the output folder and reports progress. */
#include <stdio.h>
#include <string.h>

typedef void (*PercentCallback)(int percentCompleteValue, const char *fileTrackingId);
typedef void (*MessageCallback)(const char *conversionStatusMessage, const char *fileTrackingId);

static PercentCallback percentComplete;
static MessageCallback statusMessage;
static const char *trackingId;

void SetProgressCallbacks(PercentCallback percentCompletePtr, MessageCallback statusMessagePtr, const char *theId)
{
    percentComplete = percentCompletePtr;
    statusMessage = statusMessagePtr;
    trackingId = theId;
}

int ConvertInDesignFile(const char *inputPathFile, const char *outputPath)
{
    char outputFile[4096], block[4096];
    const char *name = strrchr(inputPathFile, '/');
    FILE *in = fopen(inputPathFile, "rb"), *out = NULL;
    long size, done = 0;
    size_t count;

    snprintf(outputFile, sizeof outputFile, "%s/%s", outputPath, name ? name + 1 : inputPathFile);
    if (!in || !(out = fopen(outputFile, "wb")))
    {
        if (in)
        {
            fclose(in);
        }
        statusMessage("Cannot open the input file or create the output file", trackingId);
        return 1;
    }
    fseek(in, 0, SEEK_END);
    size = ftell(in);
    rewind(in);
    statusMessage("Conversion started", trackingId);
    while ((count = fread(block, 1, sizeof block, in)) > 0)
    {
        fwrite(block, 1, count, out);
        done += count;
        percentComplete((int)(done * 100 / size), trackingId);
    }
    fclose(in);
    fclose(out);
    statusMessage("Conversion complete", trackingId);
    return 0;
}
