/*
 * Splits a byte array into fixed-size packages for sending over a network connection and writes
 * incoming packages back into a buffer of the announced size. A sender calls SetUpSender and then
 * SendData with successive indices. A receiver builds its buffer from a head message with
 * SetUpReceiver, then feeds each package to ReceiveData until IsDone. Both sides share Data,
 * PackageCount and PackagesReceived, so ResetToNull is needed before reusing an instance for a new
 * transfer.
 */
using System;
using UnityEngine.Networking;

public class NTLargeDataController
{
    public byte[] Data;
    public int PackageCount;
    public int PackagesReceived;
    public const int PACKAGES_FRAME = 10;
    public const int PACKAGE_SIZE = 1024;


    public int testIndex;

    public void ResetToNull()
    {
        Data = null;
        PackageCount = 0;
        PackagesReceived = 0;
    }

    public void SetUpSender(byte[] data)
    {
        Data = data;

        CaluclatePackageCount(Data.Length);
    }

    public void SetUpReceiver(NTS_LargeDataHead nts)
    {
        // Negative sizes are clamped to an empty buffer.
        Data = new byte[Math.Max(0, nts.TotalSize)];

        CaluclatePackageCount(Data.Length);
    }

    public void CaluclatePackageCount(int totalLength)
    {
        // Ceiling division: 2500 bytes gives (2499 / 1024) + 1 = 3 packages, and 1024 bytes gives
        // 1. A length of 0 also gives 1, because -1 / 1024 truncates to 0.
        PackageCount = ((totalLength - 1) / PACKAGE_SIZE) + 1;
    }

    public NTS_LargeDataHead CreateHead(int length)
    {
        return new NTS_LargeDataHead()
        {
            TotalSize = length
        };
    }

    public bool SendData(int index, NetworkConnection networkConnection)
    {
        Log.Writeln("Send data [" + (index + 1) + "/" + PackageCount + "]");

        MainManager.NetworkMainManager.NetworkMainServer.SendLoadDataData(new NTS_LargeDataData()
        {
            Data = GetDataPackage(index),
            Index = index
        }, networkConnection);

        return index == PackageCount;
    }

    private byte[] GetDataPackage(int index)
    {
        // Every package is a full PACKAGE_SIZE array. For 2500 bytes, index 2 copies bytes
        // 2048..2499 into positions 0..451 and leaves the rest zero.
        byte[] tempData = new byte[PACKAGE_SIZE];

        int max = (index + 1) * PACKAGE_SIZE;
        int val = index * PACKAGE_SIZE;
        int j = 0;
        while (val < max && val < Data.Length)
        {
            tempData[j] = Data[val];
            val++;
            j++;
        }

        return tempData;
    }

    public bool ReceiveData(NTS_LargeDataData nts)
    {
        // Each accepted package raises the count, including a repeated index, so completion
        // depends on how many packages were accepted and not on which indices arrived.
        if (ReceiveDataPackage(nts.Data, nts.Index))
            PackagesReceived++;

        return IsDone();
    }

    private bool ReceiveDataPackage(byte[] data, int index)
    {
        // Packages that arrive before setup, carry no payload or have an out-of-range index are
        // ignored and are not counted.
        if (Data == null || data == null || index < 0 || index >= PackageCount)
            return false;

        int max = (index + 1) * PACKAGE_SIZE;
        int val = index * PACKAGE_SIZE;
        int j = 0;
        // The copy stops at the end of the receiver's buffer, so the zero padding of the final
        // package is dropped.
        while (val < max && val < Data.Length && j < data.Length)
        {
            Data[val] = data[j];
            val++;
            j++;
        }

        return true;
    }

    public bool IsDone()
    {
        return PackagesReceived == PackageCount;
    }

    public bool IsWaitingForRecievePackage()
    {
        // True while at least PACKAGES_FRAME more packages are outstanding. With 25 packages and
        // 10 received, 20 <= 25 is true; with 16 received, 26 > 25 is false.
        return PackagesReceived + PACKAGES_FRAME <= PackageCount;
    }

    public bool IsPackageToSend(int index)
    {
        return index <= PackageCount;
    }

    public float GetSendFactor(int index)
    {
        return index / (float)PackageCount;
    }

    public float GetReceivedFactor()
    {
        return PackagesReceived / (float)PackageCount;
    }

    public string GetLastBytes()
    {
        // Requires Data to hold at least five bytes.
        return (int)Data[Data.Length - 5] + " "
            + (int)Data[Data.Length - 4] + " "
            + (int)Data[Data.Length - 3] + " "
            + (int)Data[Data.Length - 2] + " "
            + (int)Data[Data.Length - 1] + " "
            + Data.Length;
    }
}
